/*
 * An IMGUI debug panel that is redrawn on each OnRender call. Its buttons flip static flags on
 * DebugToggles, open an inline device-info table, or deliberately cause a crash or a two-second
 * stall on the calling thread. The device-info view stays open across frames through
 * mShowDeviceInfo, which showDeviceInfo reads and clears.
 */
using System.Threading;
using UnityEngine;
using UT_UI;
using Assets.Target.App.Game.Utils;
using Assets.Target.Common.Tools;

namespace UT_Tool
{
    /// <summary>
    /// 调试窗口
    /// </summary>
    public class DebugWindow : UIWindow
    {
        /// <summary>
        /// Set by the device-info button and cleared by the back button inside showDeviceInfo;
        /// while it is true, the table is drawn under the buttons on every frame.
        /// </summary>
        protected bool mShowDeviceInfo = false;

        protected override void OnRender(int nID)
        {
            if (GUILayout.Button("关闭"))
            {
                Hide();
            }
            if (GUILayout.Button("显示设备信息"))
            {
                mShowDeviceInfo = true;
            }
            // Called on every frame; it returns at once unless mShowDeviceInfo is set.
            showDeviceInfo();

            if (GUILayout.Button("显示/关闭寻路地格显示"))
            {
                DebugToggles.ShowAStarGrid = !DebugToggles.ShowAStarGrid;
            }
            if (GUILayout.Button("显示/关闭寻路路径"))
            {
                DebugToggles.ShowAIPlayerNavigating = !DebugToggles.ShowAIPlayerNavigating;
            }
            if (GUILayout.Button("显示/关闭喷涂地格显示"))
            {
                DebugToggles.ShowPaintingGrid = !DebugToggles.ShowPaintingGrid;
            }
            if (GUILayout.Button("模拟空指针崩溃"))
            {
                // Calling Remove on a null string throws a NullReferenceException on purpose, to
                // exercise crash handling.
                var txt = default(string);
                txt.Remove(-10);
            }
            if (GUILayout.Button("模拟2秒卡顿"))
            {
                // Blocks the thread running the GUI code, so the whole frame freezes for 2000 ms.
                Thread.Sleep(2000);
            }
        }

        protected void showDeviceInfo()
        {
            if (mShowDeviceInfo == false)
            {
                return;
            }

            // Returning here skips the table for this frame only; on the next frame the early exit
            // above hides it.
            if (GUILayout.Button("返回"))
            {
                mShowDeviceInfo = false;
                return;
            }

            GUILayout.BeginVertical();
            // Each key/value pair from DeviceUtil becomes one horizontal row of two labels.
            foreach (var item in DeviceUtil.GetDeviceInfo())
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(item.Key);
                GUILayout.Label(item.Value);
                GUILayout.EndHorizontal();
            }
            GUILayout.EndVertical();
        }
    }
}
