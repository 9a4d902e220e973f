/*
 * Deterministic random helper: the context replaces its generator at each turn with one seeded
 * from the turn data, so clients given the same turns draw the same values.
 */
using UnityEngine;
using System;
using Assets.Target.Common.Tools;
using DALRITRO.Sync.Controllers;
using DALRITRO.Basic.FixNum;

namespace DALRITRO.Sync.Controllers
{
    public class SyncRandom
    {
        public SyncRandom()
        {
            BaseRandom = new System.Random(0);

        }

        public System.Random BaseRandom { get; set; }

        public FixVec2 RandomForward(FixVec2 baseForward, int angle)
        {
            Fix angle1 = FixMath.Atan2(baseForward.y, baseForward.x);

            // Next excludes its upper bound, so angle 10 gives -10 to 9 and angle 0 gives 0.
            int r = BaseRandom.Next( -angle, angle);

            // The offset is added in whole units to the angle from Atan2 and turned back into a
            // direction with Cos and Sin.
            Fix angle2 = angle1 + Fix.Ratio( r, 1);
            FixVec2 new_forward = new FixVec2(FixMath.Cos(angle2), FixMath.Sin(angle2));

            return new_forward;
        }
    }
}
