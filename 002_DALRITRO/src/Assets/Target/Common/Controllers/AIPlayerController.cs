/*
 * Drives AI-controlled roles. It keeps at most one navigate-to action per role in a dictionary,
 * and Update ticks the running actions with a fixed-point delta and detaches the actions of dead
 * roles. Callers start movement with NavigateRoleToWithAction, which first stops any earlier
 * action for that role, and query or cancel it through the navigation helpers. The other methods
 * are queries for AI decisions: escaping a blocked map tile by testing neighbouring offsets,
 * searching for roles within a distance band, looking up faction tiles and getting a faction sign
 * for a position. The paint manager module is looked up lazily and cached until Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.Basic.FixNum;
using UnityEngine;
using Assets.AbilitySystem.Actions.NoneInstantActions;
using Assets.AbilitySystem.Systems.Turning;
using Assets.AbilitySystem.VarPair;
using Assets.Target.App.Game;
using Assets.Target.App.Game.Modules;
using Assets.Target.App.Game.Utils;
using Assets.Target.Common.Enums;
using Assets.Target.Common.Tools;
using DALRITRO.AbilitySystem.Properties;

namespace Assets.Target.Common.Controllers
{

    public class AIPlayerController : UT_Core.Singleton<AIPlayerController>
    {
        public delegate bool RoleMatcher(LogicRole role);
        public delegate float RoleSorter(LogicRole role);

        public static readonly int RoleTickID = 99;
        /// <summary>
        /// Holds the cached result of the module lookup. Read it through GetPaintManagerModule,
        /// which fills it on first use; Reset clears it so the next call looks the module up again.
        /// </summary>
        protected PaintManagerModule mPaintMgrModuleDelayGetDoNotUserDirectly = null;
        protected Dictionary<LogicRole, AIPlayerNavigateToAction> mRoleNavigateActionMapping = new Dictionary<LogicRole, AIPlayerNavigateToAction>();
        /// <summary>
        /// Unit offsets to the eight neighbours plus the zero offset, with the diagonals normalized
        /// to length 1. The list is static and the block-escape queries sort it in place, so all
        /// callers share its order and each sort starts from the order the last one left.
        /// </summary>
        protected static List<FixVec2> TileAround8 = new List<FixVec2>()
        {
            new FixVec2(Fix.MinusOne, Fix.MinusOne).Normalize(),
            new FixVec2(Fix.MinusOne, Fix.Zero),
            new FixVec2(Fix.MinusOne, Fix.One).Normalize(),

            new FixVec2(Fix.Zero, Fix.MinusOne),
            new FixVec2(Fix.Zero, Fix.Zero),
            new FixVec2(Fix.Zero, Fix.One),

            new FixVec2(Fix.One, Fix.MinusOne).Normalize(),
            new FixVec2(Fix.One, Fix.Zero),
            new FixVec2(Fix.One, Fix.One).Normalize(),
        };

        protected void Log(string format, params object[] para)
        {
            if (DebugToggles.AILogEnabled)
            {
                UT_Utility.TDebug.Log("<color=#00FFFF>RoleController:{0}</color>", string.Format(format, para));
            }
        }

        public PaintManagerModule GetPaintManagerModule()
        {
            if (mPaintMgrModuleDelayGetDoNotUserDirectly == null)
            {
                mPaintMgrModuleDelayGetDoNotUserDirectly = UT_Core.Module.FindModule<PaintManagerModule>();
            }
            return mPaintMgrModuleDelayGetDoNotUserDirectly;
        }

        public void Update(float delta)
        {
            Fix fixDelta = FixHelper.Float2Fix(delta);
            // The loop only detaches and never removes, because changing a Dictionary while
            // enumerating it throws. A dead role keeps its entry and is detached again on every
            // Update.
            foreach (var pair in mRoleNavigateActionMapping)
            {
                if (pair.Key.AbilitySystem.IsOwnerDead)
                {
                    pair.Value.Dettach();
                }
                else
                {
                    if (pair.Value.IsRunning)
                    {
                        pair.Value.Tick(fixDelta);
                    }
                }
            }
        }

        public void Reset()
        {
            mPaintMgrModuleDelayGetDoNotUserDirectly = null;
            // The keys are copied to an array first because StopRoleNavigation removes entries,
            // which would break enumeration of the live key collection.
            foreach (LogicRole role in mRoleNavigateActionMapping.Keys.ToArray())
            {
                StopRoleNavigation(role);
            }
            mRoleNavigateActionMapping.Clear();
        }

        #region Role

        public void ResetRole(LogicRole role)
        {
            StopRoleNavigation(role);
        }

        /// <summary>
        /// Returns the escape direction from GetNoneBlockForward. It falls back to the current
        /// facing when the role is not on a blocked tile or no neighbour is free.
        /// </summary>
        public FixVec2 CalcRoleToNoneBlockDirection(LogicRole role, int jump)
        {
            FixVec2? ret = GetNoneBlockForward(role, jump);
            return ret.HasValue ? ret.Value : role.FaceForward;
        }

        /// <summary>
        /// Returns false when no map instance exists, so callers treat a missing map as never
        /// blocked.
        /// </summary>
        public bool IsRoleMapTileBlockOnGround(LogicRole role)
        {
            return UT_Core.Map.Instance != null && UT_Core.Map.Instance.IsBlocked(role.Position);
        }

        public bool IsRoleAmmoFull(LogicRole role)
        {
            return role.AbilitySystem.Properties[PropertyKey.Power].Value >= role.AbilitySystem.Properties[PropertyKey.MaxPower].Value;
        }

        public bool IsForwardBlocked(LogicRole role)
        {
            if (IsRoleMapTileBlockOnGround(role))
            {
                return true;
            }
            else
            {
                if (IsRoleMapTileBlockOnGround(role))
                {
                    Comparison<FixVec2> comparison = (FixVec2 left, FixVec2 right) =>
                    {
                        FixVec2 forward = role.FaceForward;
                        return (left - forward).GetMagnitude().Raw.CompareTo((right - forward).GetMagnitude().Raw);
                    };

                    TileAround8.Sort(comparison);
                    FixVec2 closestNoneBlock = TileAround8[0];
                    FixVec2 fixCurrPos = role.Position;

                    FixVec2 targetPos = closestNoneBlock + fixCurrPos;
                    if (!UT_Core.Map.Instance.IsBlocked(targetPos))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Searches only when the role stands on a blocked tile; otherwise it returns null. Offsets
        /// are sorted by distance to FaceForward, so with facing (1,0) the order starts with (1,0)
        /// at distance 0, then the two normalized diagonals at about 0.77. The first free offset
        /// after skipping jump entries is returned. The zero offset tests the role's own blocked
        /// tile, so it is never returned.
        /// </summary>
        public FixVec2? GetNoneBlockForward(LogicRole role, int jump = 0)
        {
            if (IsRoleMapTileBlockOnGround(role))
            {
                Comparison<FixVec2> comparison = (FixVec2 left, FixVec2 right) =>
                {
                    FixVec2 forward = role.FaceForward;
                    return (left - forward).GetMagnitude().Raw.CompareTo((right - forward).GetMagnitude().Raw);
                };

                TileAround8.Sort(comparison);
                // The list has nine entries, so capping the skip at 8 always leaves at least the
                // last candidate. With jump 2, the two closest offsets are skipped and the third
                // is the first one tested.
                jump = Mathf.Min(jump, 8);
                var currPos = role.Position;
                foreach (var forward in TileAround8)
                {
                    if (jump-- > 0)
                        continue;
                    var testPos = forward + currPos;
                    if (!UT_Core.Map.Instance.IsBlocked(testPos))
                    {
                        return forward;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both bounds are inclusive: with min 2 and max 5, a distance of exactly 5 is in range and
        /// 1.9 is not.
        /// </summary>
        public static bool IsPosInRange(LogicRole role, Fix min, Fix max, FixVec2 pos)
        {
            Fix distance = (pos - role.Position).GetMagnitude();
            var res = min <= distance && distance <= max;
            return res;
        }

        /// <summary>
        /// Filters every LogicRole known to the role's object manager by the distance band and the
        /// optional matcher. It then sorts the result ascending by sorter value when a sorter is
        /// given. With min 0, the searching role itself (distance 0) is included unless the matcher
        /// rejects it.
        /// </summary>
        public List<LogicRole> FindRolesInRange(LogicRole role, Fix min, Fix max, RoleMatcher matcher, RoleSorter sorter)
        {
            Predicate<LogicRole> roleMatcher = (player) =>
            {
                if (IsPosInRange(role, min, max, player.Position))
                {
                    return matcher == null ? true : matcher(player);
                }
                return false;
            };

            var res = new List<LogicRole>();
            role.context.LogicObjectMgr.Filter<LogicRole>(roleMatcher, res);

            if (sorter != null)
            {
                Comparison<LogicRole> comparison = (left, right) =>
                {
                    // The sorter runs on both sides of every comparison, so it is called many
                    // times per role during the sort.
                    return sorter(left).CompareTo(sorter(right));
                };
                res.Sort(comparison);
            }

            return res;
        }

        public Vector2? GetFactionTileInRange(LogicRole role, int min, int max, FactionFilter factionFilter, Vector2? overrideForward = null)
        {
            if (GetPaintManagerModule() == null)
                return null;

            FixVec2 forwardF = !overrideForward.HasValue ? role.FaceForward : overrideForward.Value.ToFix();
            // The first lookup is biased by the forward direction. If it finds nothing, a second
            // lookup without the direction runs, so a tile behind the role can still be returned.
            var tilePos = GetPaintManagerModule().GetNearestFactionPosition(role, factionFilter, min, max, forwardF);
            if (!tilePos.HasValue)
                tilePos = GetPaintManagerModule().GetNearestFactionPosition(role, factionFilter, min, max);
            if (tilePos.HasValue)
            {
                return tilePos.Value.ToNoneFix();
            }
            return null;
        }

        //for game display
        public void SetRoleDebugState(LogicRole role, string debugState)
        {
            if (!DebugToggles.ShowAIPlayerNavigating)
                return;
        }

        /// <summary>
        /// 本方1，敌方-1，无0
        /// </summary>
        /// <param name="role"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public int GetFactionFactor(LogicRole role, FixVec2 pos)
        {
            // Returns 0 when the paint module is missing or the tile has faction 0. Any nonzero
            // faction other than the role's session faction counts as enemy.
            if (GetPaintManagerModule() == null)
                return 0;
            byte tileFaction = GetPaintManagerModule().GetWorldPosFaction(pos);
            if (tileFaction == 0)
                return 0;
            else if (role.Session.Faction != tileFaction)
                return -1;
            return 1;
        }

        #endregion Role

        #region RoleNavigateToAction
        /// <summary>
        /// Returns null when the role has no entry in the mapping.
        /// </summary>
        protected AIPlayerNavigateToAction getNavigationAction(LogicRole role)
        {
            AIPlayerNavigateToAction mapped = null;
            if (mRoleNavigateActionMapping.TryGetValue(role, out mapped))
            {
                
            }
            return mapped;
        }

        /// <summary>
        /// Returns true only when the role has an action that has stopped running; a role with no
        /// action returns false.
        /// </summary>
        public bool IsRoleNavigatingStoped(LogicRole role)
        {
            var nextNav = getNavigationAction(role);
            return nextNav != null && nextNav.IsRunning == false;
        }

        /// <summary>
        /// Returns true whenever an action is mapped, running or not. It stays true after the
        /// action stops, until StopRoleNavigation removes the entry.
        /// </summary>
        public bool IsRoleNavigating(LogicRole role)
        {
            var nextNav = getNavigationAction(role);
            if (nextNav != null)
                return true;
            return false;
        }

        /// <summary>
        /// With removeMapping false, the action is detached but kept, so IsRoleNavigating still
        /// reports true and Update still visits it.
        /// </summary>
        public void StopRoleNavigation(LogicRole role, bool removeMapping = true)
        {
            var nextNav = getNavigationAction(role);
            if (nextNav != null)
            {
                nextNav.Dettach();
                if (removeMapping)
                    mRoleNavigateActionMapping.Remove(role);
            }
        }

        public void NavigateRoleToWithAction(AIPlayer player, LogicRole role, Vector2 targetPos, InputButton button, float timeLimit = -1)
        {
            // Stopping first detaches any earlier action, so each role has at most one attached
            // action.
            StopRoleNavigation(role);
            
            AIPlayerNavigateToAction action = new AIPlayerNavigateToAction(player, targetPos.ToFix(), button, FixHelper.Float2Fix(timeLimit));
            // The mapping is set before Attach, so Update and the queries can already see the
            // action once it is attached.
            mRoleNavigateActionMapping[role] = action;
            action.Attach();
        }
        #endregion RoleNavigateToAction
    }
}
