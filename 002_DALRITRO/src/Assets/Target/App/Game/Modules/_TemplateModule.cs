/*
 * Minimal module that logs when it loads, updates and unloads, and is bound to its window through
 * the Window attribute.
 */
using Assets.Target.App.Game.Windows;
using UnityEngine;
using UT_Core;
using UT_Utility;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(_TemplateWindow))]
    public class _TemplateModule : Module
    {
        #region- Life cycle -

        protected override void OnLoad()
        {
            base.OnLoad();

            TDebug.Log("<color=#00FF00>{0}.OnLoaded</color>", GetType().Name);
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

            {
                // Runs every update, so one line is written to the log each frame.
                TDebug.Log("<color=#00FF00>{0}.OnUpdate</color>", GetType().Name);
            }
        }

        protected override void OnUnload()
        {
            base.OnUnload();

            TDebug.Log("<color=#00FF00>{0}.OnUnload</color>", GetType().Name);
        }

        #endregion
    }
}
