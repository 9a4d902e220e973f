/*
 * Debug panel for the ink painting system. It lists, for each InkCanvas, the summed paint and
 * batch counters from PaintController.Singleton. Its buttons reset those counters, reset the paint
 * on every InkCanvas found in the scene, raise a disconnect alert that can quit the battle, or
 * close the window.
 */
using System.Collections.Generic;
using System.Net.Sockets;

using UnityEngine;

using Es.InkPainter;

using UT_UI;
using UT_Core;

using SC.Network;
using Assets.Target.App.Game.Modules;

namespace UT_Tool
{

    public class PaintWindow : UIWindow
    {
        /// <summary>
        /// Public constant holding this window's id, equal to WND_ID.WND_PAINT.
        /// </summary>
        public const int ID = (int)WND_ID.WND_PAINT;

        protected override void OnRender(int nID)
        {
            Dictionary<InkCanvas, PaintController.PaintCounter> statistic = PaintController.Singleton.PaintStatistic;
            GUILayout.BeginHorizontal();
            GUILayout.Label("InkCanvas");
            GUILayout.Label(string.Format(":{0}/{1}", "喷涂", "合批"));
            GUILayout.EndHorizontal();
            // One row per canvas: the GameObject name, then the paint and batch sums as
            // "paint/batch".
            foreach (var item in statistic)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(item.Key.name);
                GUILayout.Label(string.Format(":{0}/{1}", item.Value.Paint.Sum, item.Value.Batch.Sum));
                GUILayout.EndHorizontal();
            }

            if (GUILayout.Button("清空日志"))
            {
                Dictionary<InkCanvas, PaintController.PaintCounter> stats = PaintController.Singleton.PaintStatistic;
                foreach (var stat in stats)
                {
                    // Resets only the counters; the paint on the canvases is left as it is.
                    stat.Value.Paint.Reset();
                    stat.Value.Batch.Reset();
                }
            }

            if (GUILayout.Button("清理画布"))
            {
                // FindObjectsOfType returns only active InkCanvas components, so canvases on
                // inactive objects are not reset.
                var inkCanvases = GameObject.FindObjectsOfType<InkCanvas>();
                foreach (var item in inkCanvases)
                {
                    item.ResetPaint();
                }
            }

            if (GUILayout.Button("退出绘制场景"))
            {
                var alertModule = Module.FindModule<AlertModule>();
                if (alertModule != null)
                {
                    // The positive button is relabelled before the alert is shown.
                    alertModule.SetButtonText(AlertModule.AlertButton.Positive, "Quit Now");

                    System.Action<AlertModule.AlertButton> eventHandle = (AlertModule.AlertButton button) =>
                    {
                        // Only the positive button quits the battle, calling QuitBattle with true;
                        // any other button does nothing.
                        if(button == AlertModule.AlertButton.Positive)
                        {
                            Module.FindModule<BattleControllerModule>().QuitBattle(true);
                        }
                    };
                    alertModule.ShowAlert("Network Disconnected. The battle has ended.", eventHandle);
                }
            }

            if (GUILayout.Button("<color=white>关闭</color>"))
            {
                Hide();
            }
        }
    }
}
