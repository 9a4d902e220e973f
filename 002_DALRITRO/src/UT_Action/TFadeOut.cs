/*
 * Declares an action with an empty update, and with Reverse and Clone overrides that both return
 * null rather than a copy.
 */
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TFadeOut : TAction
    {
        public TFadeOut()
        {
        }

        public override void OnUpdate(float deltaTime)
        {
        }

        public override TAction Reverse()
        {
            return null;
        }

        public override TAction Clone()
        {
            return null;
        }
    }
}
