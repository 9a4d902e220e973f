/*
 * The root debug menu, where each button opens one tool window through Responed with a window id,
 * a title and two size values. Creating this window also calls LogWindow.Listen, so log capture
 * starts as soon as the menu exists rather than when the log viewer is first opened. All buttons
 * share one fixed height and are checked in order on every render.
 */
using UnityEngine;
using UT_UI;

namespace UT_Tool
{
    public class EngineWindow : UIWindow
    {
        protected override void OnCreate(params System.Object[] args)
        {
            base.OnCreate(args);
            // Listen has its own guard flag, so recreating this window does not register a second
            // log handler.
            LogWindow.Listen();
        }

        protected override void OnRender(int nID)
        {
            // Button height shared by every entry in the menu.
            var fHeight = 32;

            //打开相机
            if (GUILayout.Button("相机", GUILayout.Height(fHeight)))
            {
                // The joystick found by the name "JMove" is passed to Responed as an extra
                // argument after the size values.
                Responed<UT_Joystick.ThirdPersionWindow>((int)WND_ID.WND_CAMERA, "相机调试器", 500, 320, Assets.Target.Common.Controllers.Joystick.Joystick.Find("JMove"));
            }

            //打开模块状态
            if (GUILayout.Button("状态", GUILayout.Height(fHeight)))
            {
                Responed<StateWindow>((int)WND_ID.WND_STATE, "状态监视器", 500, 500);
            }

            //打开机器人管理器
            if (GUILayout.Button("机器人", GUILayout.Height(fHeight)))
            {
                Responed<RobotStateWindow>((int)WND_ID.WND_ROBOT, "机器人状态", 250, 360);
            }

            //打开日志查看
            if (GUILayout.Button("日志", GUILayout.Height(fHeight)))
            {
                Responed<LogWindow>((int)WND_ID.WND_LOG, "日志显示器", 640, 480);
            }

            //房间
            if (GUILayout.Button("房间", GUILayout.Height(fHeight)))
            {
                Responed<RoomStateWindow>((int)WND_ID.WND_ROOM, "房间状态", 280, 500);
            }
            //喷涂
            if (GUILayout.Button("喷涂", GUILayout.Height(fHeight)))
            {
                Responed<PaintWindow>((int)WND_ID.WND_PAINT, "喷涂状态", 250, 360);
            }

            // Opens DebugWindow, which holds the grid and path toggles and the crash and stall
            // tests.
            if (GUILayout.Button("测试", GUILayout.Height(fHeight)))
            {
                Responed<DebugWindow>((int)WND_ID.WND_DEBUG, "测试功能", 400, 360);
            }

            if (GUILayout.Button("教程", GUILayout.Height(fHeight)))
            {
                Responed<TutorialWindow>((int)WND_ID.WND_PAINT, "教程状态", 250, 360);
            }

            if (GUILayout.Button("缓存", GUILayout.Height(fHeight)))
            {
                Responed<ObjectCacheStateWindow>((int)WND_ID.WND_CACHE, "缓存查看", 280, 500);
            }

            if (GUILayout.Button("回放", GUILayout.Height(fHeight)))
            {
                Responed<BattleReplayWindow>((int)WND_ID.WND_BATTLE_REPLAY, "回放", 280, 500);
            }

            // The same pattern as the buttons above, written on one line each: a pressed button
            // calls Responed with the window type, id, title and two size values.
            if (GUILayout.Button("行为树", GUILayout.Height(fHeight))) Responed<NORRONIA.GraphWindow>((int)WND_ID.WND_GRAPH, "行为树编辑器", 240, 600);
            if (GUILayout.Button("模块", GUILayout.Height(fHeight))) Responed<ModuleStateWindow>((int)WND_ID.WND_STATE, "模块状态", 300, 400);
            if (GUILayout.Button("剧情", GUILayout.Height(fHeight))) Responed<PlotWindow>((int)WND_ID.WND_PLOT, "剧情", 400, 300);
        }
    }
}
