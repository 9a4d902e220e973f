/*
 * Sets up and drives the client side of a battle run by SyncLogic. BattleInit pairs LogicRole with
 * RenderRole and preloads config. ApplySession loads config, flags allies and enemies relative to
 * the local role, turns every role toward the group's centre and may switch to stand-alone mode.
 * TickPostGameSync places the main camera around the local role and pushes that role's state to UI
 * modules, profiling each step. The local role is not cached: every call finds it by scanning for
 * the Self session flag.
 */
using Assets.Target.App.Game.Battle.Actors.Component;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.Common.Controllers;
using Assets.Target.Config.Data;
using chameleon.sync.controllers.game.actors.role;
using chameleon.sync.module;
using DALRITRO.Basic.FixNum;
using DALRITRO.Basic.Logging;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using UT_Core;
using UT_Modules;
using UT_View;
using UT_Windows;
using Resources = UnityEngine.Resources;
using Vector3 = UnityEngine.Vector3;

namespace Assets.Target.App.Game.Battle
{
    public static class BattleLogicHelper
    {
        public static void BattleInit(SyncLogic syncLogic)
        {
            // Pairs the LogicRole type with RenderRole in the sync layer. RenderRole.onBindLogic
            // and QuerySelfRenderRole expect render objects bound to LogicRole instances.
            syncLogic.BindLogicObject2RenderObject<LogicRole, RenderRole>();
            BattleConfigLoader.Instance.Preload();
            GSGameJoystickInputPayload.Instance.Payload.Reset();
        }

        /// <summary>
        /// Linear scan of all logic objects that returns the last LogicRole whose session has the
        /// Self flag, or null when none does. A role with a null Session would throw here, so
        /// sessions must be assigned before this is called.
        /// </summary>
        public static LogicRole QuerySelfLogicRole(SyncLogic syncLogic)
        {
            LogicRole selfRole = null;
            syncLogic.LogicObjMgr.Foreach<LogicRole>(delegate (LogicRole target)
            {
                if (target.Session.HasFlag(PlayerSession.Flag.Self))
                {
                    selfRole = target;
                }
            });
            return selfRole;
        }

        /// <summary>
        /// Same scan over render objects, matched through each one's bound LogicRole. Unbound
        /// render objects, or ones bound to something else, are skipped, so this returns null when
        /// the local role has no render counterpart.
        /// </summary>
        public static RenderRole QuerySelfRenderRole(SyncLogic syncLogic)
        {
            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "QuerySelfRenderRole");
            RenderRole selfRole = null;
            syncLogic.RenderObjMgr.Foreach<RenderRole>(delegate (RenderRole target)
            {
                LogicRole role = target.LogicObjectBinding as LogicRole;
                if (role != null && role.Session.HasFlag(PlayerSession.Flag.Self))
                {
                    selfRole = target;
                }
            });
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "QuerySelfRenderRole");
            return selfRole;
        }
        public static void ApplySession(SyncLogic syncLogic)
        {
            // Order matters: config is loaded and the logic-render bindings are refreshed before
            // any role is queried.
            BattleConfigLoader.Instance.Load();
            syncLogic.TickLogicRenderBindings();
            LogicRole selfRole = QuerySelfLogicRole(syncLogic);
            if (selfRole != null)
            {
                // Every role, including the local one, gets Ally or Enemy by comparing its faction
                // with the local role's, so the local role always lands in Ally. Nothing is
                // flagged when no role carries Self.
                syncLogic.LogicObjMgr.Foreach<LogicRole>(delegate (LogicRole target)
                {
                    if (selfRole.Session.Faction == target.Session.Faction)
                    {
                        target.Session.AddFlag(PlayerSession.Flag.Ally);
                    }
                    else
                    {
                        target.Session.AddFlag(PlayerSession.Flag.Enemy);
                    }
                });

                // The single-stick control panel is only set up when a local role exists, and a
                // missing module is tolerated.
                InGameSyncModule syncModule = Module.FindModule<InGameSyncModule>();
                if (syncModule != null)
                {
                    syncModule.InitUIMode(InGameSyncWindow.ControlPanelMode.SingleStick);
                }
            }

            // 初始朝向设为转向 screenCenter 的方向
            FixVec2 centerPos = default;
            int     roleCount = 0;

            int     selfRobotCount = 0;
            // Sums all initial positions to take their centroid. Example: roles at (0,0) and (4,2)
            // sum to (4,2), and dividing by Fix.Ratio(2,1) gives (2,1).
            syncLogic.LogicObjMgr.Foreach<LogicRole>(delegate (LogicRole target)
            {
                centerPos += target.AbilitySystem.InitPosition;
                roleCount++;
            });
            // With no roles the division is skipped, which avoids a divide by zero, and centerPos
            // stays at its default.
            if (roleCount != 0)
            {
                centerPos /= Fix.Ratio(roleCount, 1);
            }
            
            syncLogic.LogicObjMgr.Foreach<LogicRole>(delegate (LogicRole target)
            {
                // Initial, move and face directions all start equal. LogicRole.Reset later
                // restores MoveForward and FaceForward from this InitForward.
                target.AbilitySystem.InitForward = FixHelper.CalcForward(target.AbilitySystem.InitPosition, centerPos);
                target.MoveForward               = target.AbilitySystem.InitForward;
                target.FaceForward               = target.AbilitySystem.InitForward;
                if (target.Session.HasFlag(PlayerSession.Flag.SelfRobot))
                {
                    selfRobotCount++;
                }
            });
            // Stand-alone applies when every role but one is a SelfRobot. Example: 4 roles with 3
            // SelfRobot flags gives 3 + 1 == 4. With zero roles this never matches, since 0 + 1 !=
            // 0.
            if (selfRobotCount + 1 == roleCount)
            {
                syncLogic.Mode = SyncLogic.GameMode.StandAlone;
            }
        }

        /// <summary>
        /// Runs the camera step first, then the UI step. battleStarted only gates the HUD refresh.
        /// </summary>
        public static void TickPostGameSync(SyncLogic syncLogic, bool battleStarted = true)
        {
            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "tickCameraFollow");
            tickCameraFollow(syncLogic);
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "tickCameraFollow");

            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "tickUIUpdate");
            tickUIUpdate(syncLogic, battleStarted);
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "tickUIUpdate");
        }

        /// <summary>
        /// Places the camera on a fixed sphere around the local render role: yaw alpha and pitch
        /// beta in degrees, radius distance. Without a local render role the camera is left
        /// untouched.
        /// </summary>
        private static void tickCameraFollow(SyncLogic syncLogic)
        {
            RenderRole selfRole = QuerySelfRenderRole(syncLogic);
            if (selfRole == null)
            {
                return;
            }

            float alpha = -35;
            // Roles in faction 1 view the scene from the opposite side, a 180 degree yaw turn.
            if (selfRole.LogicBinding.Session.Faction == 1)
            {
                alpha += 180f;
            }
            float   beta      = 130;
            float   distance  = 9;
            
            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "CalcCamearFactors");
            // Converts degrees to radians by dividing by 180/π; for example, beta 130 degrees is
            // about 2.27 radians.
            float   x  = alpha / (180 / UnityEngine.Mathf.PI);
            float   y  = beta  / (180 / UnityEngine.Mathf.PI);
            // Builds a unit vector from the two angles. With beta at 130 degrees, sin is about
            // 0.766 and cos about -0.643, so the vector points upward and its horizontal part is
            // reversed from the alpha direction.
            Vector3 forward = new Vector3(UnityEngine.Mathf.Cos(y) * UnityEngine.Mathf.Sin(x),
                                          UnityEngine.Mathf.Sin(y),
                                          UnityEngine.Mathf.Cos(y) * UnityEngine.Mathf.Cos(x));
            // Because the vector has length 1, the camera sits 9 units from the role, about 6.9
            // units above it.
            Vector3 position = selfRole.Position + forward * distance;
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "CalcCamearFactors");

            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "SetCamearFactors");
            // Looking along -forward aims the camera straight back at the role.
            UnityEngine.Camera.main.transform.forward  = -forward;
            UnityEngine.Camera.main.transform.position = position;
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "SetCamearFactors");
        }

        /// <summary>
        /// Skips all UI work when no local logic role exists. Each module is looked up on every
        /// call and may be absent.
        /// </summary>
        public static void tickUIUpdate(SyncLogic syncLogic, bool battleStarted)
        {
            LogicRole selfRole = QuerySelfLogicRole(syncLogic);
            if (selfRole == null)
            {
                return;
            }
            
            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "InGameSyncModule.UpdateUI");
            InGameSyncModule syncModule = Module.FindModule<InGameSyncModule>();
            syncModule?.UpdateUI(selfRole);
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "InGameSyncModule.UpdateUI");

            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "InGameUIModule.UpdateUI");
            InGameUIModule uiModule = Module.FindModule<InGameUIModule>();
            uiModule?.UpdateUI(selfRole);
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "InGameUIModule.UpdateUI");

            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.Battle, "SyncLogicHudModule.Refresh");
            // The HUD refresh only runs once the battle has started, but its profiler sample is
            // opened and closed either way.
            if (battleStarted)
            {
                var hub = Module.FindModule<SyncLogicHudModule>();
                hub?.Refresh(syncLogic);
            }

            SmartProfiler.Instance.EndSample(SmartProfiler.Category.Battle, "SyncLogicHudModule.Refresh");
        }
    }
}
