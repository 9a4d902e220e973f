/*
 * Shows one label per string returned by Module.DumpAllRunningModuleDump, fetching the list again
 * on every render.
 */
using System.Collections.Generic;

using UnityEngine;

using UT_UI;
using UT_Core;

using SC.Network;
using Assets.Target.App.Game.Utils;
using Assets.Target.Common.Tools;

namespace UT_Tool
{
    public class ModuleStateWindow : UIWindow
    {
        protected override void OnRender(int nID)
        {
            List<string> states = Module.DumpAllRunningModuleDump();
            foreach (var item in states)
            {
                GUILayout.Label(string.Format("{0}", item));
            }
        }
    }
}
