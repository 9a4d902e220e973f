/*
 * Lists the robots from RobotControllerModule, each with a two-option selector that sets its
 * Enabled flag. Nothing is drawn, not even the close button, while the module is not found.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using UT_UI;
using UT_Core;

using Assets.Target.App.Game.Modules;
using SC.Network;

namespace UT_Tool
{

    public class RobotStateWindow : UIWindow
    {
        protected override void OnRender(int nID)
        {
            RobotControllerModule robotModule = Module.FindModule<RobotControllerModule>();
            if (robotModule != null)
            {
                if (GUILayout.Button("关闭"))
                {
                    Hide();
                }

                List<AIPlayer> robots = robotModule.GetRobots();
                // Shows the robot count above the rows.
                GUILayout.Label(string.Format("机器人个数:{0}", robots.Count));
                GUILayout.BeginVertical();
                foreach (var item in robots)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Label(item.GetName(), GUILayout.Width(120));
                    GUILayout.BeginVertical();
                    // Enabled true shows option 0 and false shows option 1. Picking option 0 sets
                    // Enabled to true and option 1 sets it to false, and the value is written back
                    // on every frame.
                    item.Enabled = 0 == GUILayout.SelectionGrid(item.Enabled == true ? 0:1, new string[] { "激活", "停止" }, 2);
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                }
                GUILayout.EndVertical();
            }
        }
    }
}
