/*
 * Moves a LogicRole across the map in fixed-point steps and supplies a hash of its transform. Each
 * logic frame the role steps along MoveForward while MoveActived is set. MoveStep scales speed by
 * the role's properties, tests the target point against Map.Instance, and if that point is
 * blocked, tries sliding along one axis and then the other.
 */
using Assets.Target.App.Game.Battle.Actors.Component;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Battle.TimedEffect;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Configs;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Tools;
using DALRITRO.AbilitySystem.Configs;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Controllers.Logic;
using DALRITRO.Sync.Data;
using UnityEngine;
using UT_Core;
using UT_Modules;
using UT_Utility;

namespace chameleon.sync.controllers.game.actors.role
{
    public class LogicSimple2DMoverComponent : ILogicComponent, IContentVarifiable, ISyncLogicProcessor
    {
        public LogicSimple2DMoverComponent(LogicRole owner)
        {
            Owner = owner;
        }

        public LogicRole Owner
        {
            get; private set;
        }

        /// <summary>
        /// XOR of the hash codes of position and both directions; two equal hashes cancel each
        /// other to zero.
        /// </summary>
        public int GetContentHashCode()
        {
            int hash = 0;
            hash ^= Owner.Position.GetHashCode();
            hash ^= Owner.MoveForward.GetHashCode();
            hash ^= Owner.FaceForward.GetHashCode();
            return hash;
        }

        public void TickLogicFrame(SyncLogicContext context)
        {
            if (Owner != null && Owner.MoveActived)
            {
                MoveStep(Owner.MoveForward, context.LogicFrameDuration);
            }
        }

        private PaintManagerModule mPaintModule;


        // 根据给定的移动方向移动一步
        public int MoveStep(FixVec2 forward, Fix fixTime)
        {
            // Returns 1 for a direct move, -1 when the role slid along an axis, and 0 when every
            // attempt was blocked and the position is unchanged. Without a map nothing is blocked
            // and the result is 1.
            bool Collider = false;
            bool IsBlocked = false;

            Map map = Map.Instance;
            // MoveSpeed
            Fix   moveSpeed = Owner.AbilitySystem.Properties[PropertyKey.MoveSpeed].Value;
            // Effective speed is MoveSpeed times MoveSpeedFactionScale, and the step length is
            // that speed times the frame duration. Example: speed 5, scale 1.2 and a 0.05 frame
            // give 6 × 0.05 = 0.3.
            moveSpeed *= Owner.AbilitySystem.Properties[PropertyKey.MoveSpeedFactionScale].Value;

            Fix   moveLen   = fixTime * moveSpeed;
            FixVec2 pos = Owner.Position + (forward * moveLen);

            if (map != null)
            {
                IsBlocked = map.IsBlocked(pos);
                if (IsBlocked)
                {
                    // Each axis becomes its sign, +1, -1 or 0, so the slide only tries directions
                    // the input held; a move straight into a wall stays put.
                    FixVec2 direction = new FixVec2(forward.x > Fix.Zero ? Fix.One : (forward.x < Fix.Zero ? -Fix.One : Fix.Zero), forward.y > Fix.Zero ? Fix.One : (forward.y < Fix.Zero ? -Fix.One : Fix.Zero));
                    Collider = true;
                    // The slide covers the full moveLen along one axis, not the projection of
                    // forward onto it. Example: forward (0.6, 0.8) with moveLen 2, when blocked,
                    // tries a step of (2, 0) and then (0, 2).
                    forward = new FixVec2(direction.x, Fix.Zero);
                    pos = Owner.Position + (forward * moveLen);
                    IsBlocked = map.IsBlocked(pos);
                    if (IsBlocked)
                    {
                        forward = new FixVec2(Fix.Zero, direction.y);
                        pos = Owner.Position + (forward * moveLen);
                        IsBlocked = map.IsBlocked(pos);
                    }
                }
            }
            
            if (IsBlocked)
            {
                return 0;
            }
            
            Owner.Position = pos;
            // When a tried axis component is zero, the fallback tests the current position. A free
            // starting spot therefore gives no movement but still returns -1.
            return Collider == false ? 1 : -1;
        }
    }


}
