/*
 * Tests the in-game tool windows: each is opened through UIWindow.Responed under an id, drawn by
 * UIWindow.OnGUI inside a GUIRecord capture, and clicked by its button labels. Frame queues the
 * presses, then runs one recorded GUI pass, and each test reads what was drawn through
 * GUIRecord.Last. The windows live in UIWindow's static lookup, so every test hides what it opened
 * before it ends.
 */
using System.IO;
using UnityEngine;
using UT_Core;
using UT_Tool;
using UT_UI;
using Xunit;

namespace Game.Tests
{
    // Tool windows open through Responed, one per id, draw each frame, and close by their buttons.
    public class ToolWindowTests : WorldTest
    {
        /// <summary>
        /// Presses are queued before Begin, so the one OnGUI pass between Begin and End sees them.
        /// With no presses it only draws and records a frame.
        /// </summary>
        static void Frame(params string[] presses)
        {
            foreach (string press in presses)
            {
                GUIRecord.Press(press);
            }
            GUIRecord.Begin();
            UIWindow.OnGUI();
            GUIRecord.End();
        }

        [Fact]
        public void RespondedWindowsKeepTheirIdsAndHide()
        {
            LogWindow log = UIWindow.Responed<LogWindow>((int)WND_ID.WND_LOG, "日志显示器", 640, 480);
            PlotWindow plot = UIWindow.Responed<PlotWindow>((int)WND_ID.WND_PLOT, "剧情", 400, 300);
            // Responed with a used id and the same type gives back the existing window, not a new
            // one.
            Assert.Same(log, UIWindow.Responed<LogWindow>((int)WND_ID.WND_LOG, "日志显示器", 640, 480));
            Assert.Equal((int)WND_ID.WND_LOG, log.id);
            Assert.Equal((int)WND_ID.WND_PLOT, plot.id);

            Frame();
            Assert.NotNull(GUIRecord.Last.Find("日志显示器"));
            Assert.NotNull(GUIRecord.Last.Find("剧情"));

            // The log window closes by Hide(), the plot window by Hide(its id).
            Frame("关闭", "关闭");
            // Both 关闭 presses land in the same frame, one press for each window.
            Assert.False(log.isShow);
            Assert.False(plot.isShow);
            // Hiding by id also drops the window from the lookup by id.
            Assert.Null(UIWindow.Find((int)WND_ID.WND_PLOT));

            // Another type under a used id takes its place.
            log = UIWindow.Responed<LogWindow>((int)WND_ID.WND_LOG, "日志显示器", 640, 480);
            plot = UIWindow.Responed<PlotWindow>((int)WND_ID.WND_LOG, "剧情", 400, 300);
            // The displaced window is hidden rather than left showing beside the window that
            // replaced it.
            Assert.False(log.isShow);
            Assert.Same(plot, UIWindow.Find((int)WND_ID.WND_LOG));
            // Without this the window would stay registered into the next test.
            UIWindow.Hide((int)WND_ID.WND_LOG);
        }

        // 创建 with a typed author and name writes the plot script, making the plots folder first.
        [Fact]
        public void PlotWindowCreatesAPlotInANewFolder()
        {
            // A new temporary folder that does not exist yet, so the window itself must create the
            // plots folder.
            Application.streamingAssetsPath = Path.Combine(Path.GetTempPath(), "plot-test-" + System.Guid.NewGuid().ToString("N"));
            // Toggling makes Resource.dataFolder follow the new streamingAssetsPath.
            Resource.isPersistent = true;
            Resource.isPersistent = false;
            UIWindow.Responed<PlotWindow>((int)WND_ID.WND_PLOT, "剧情", 400, 300);
            GUIRecord.Type("创建者", "alice");
            GUIRecord.Type("剧情名称", "Intro");
            Frame("创建");
            // The typed name "Intro" becomes the file introPlot.lua.
            string plot = Path.Combine(Resource.dataFolder, "plots", "introPlot.lua");
            Assert.Contains("作者:alice", File.ReadAllLines(plot));
            Directory.Delete(Application.streamingAssetsPath, true);
            UIWindow.Hide((int)WND_ID.WND_PLOT);
        }

        [Fact]
        public void LogWindowClearsItsLogAfterTheMessageBoxConfirms()
        {
            // Listen comes before the log call so that the probe line reaches the window.
            LogWindow.Listen();
            Debug.Log("tool-window-probe");
            UIWindow.Responed<LogWindow>((int)WND_ID.WND_LOG, "日志显示器", 640, 480);
            Frame();
            Assert.Contains(GUIRecord.Last.Find("日志显示器").controls, c => c.text == "tool-window-probe");

            // 清空 only asks first: the log window is still drawn after it.
            Frame("清空");
            Assert.NotNull(GUIRecord.Last.Find("日志显示器"));
            Frame("确定");
            // A further pass draws the window again after the confirmation, so the capture shows
            // the emptied log.
            Frame();
            Assert.DoesNotContain(GUIRecord.Last.Find("日志显示器").controls, c => c.text == "tool-window-probe");
            Assert.Null(UIWindow.Find((int)WND_ID.WND_MESSAGE));
            UIWindow.Hide((int)WND_ID.WND_LOG);
        }

        // The camera window places the main camera on the yaw/pitch sphere around its target and
        // eases it to a typed distance.
        [Fact]
        public void CameraWindowPlacesTheMainCameraAroundTheTarget()
        {
            BattleMapTests.UseGameData();
            Camera camera = Agent.scenes.GetComponent<Camera>("相机");
            // If the scene root has no camera named 相机, one is made under it for the window to
            // move.
            if (camera == null)
            {
                GameObject go = new GameObject("相机");
                go.transform.SetParent(Agent.scenes.transform, false);
                camera = go.AddComponent<Camera>();
            }
            UIWindow.Responed<UT_Joystick.ThirdPersionWindow>((int)WND_ID.WND_CAMERA, "相机调试器", 500, 320);
            // The pivot is the target raised by 1.29 units, and every distance here is measured
            // from it.
            Vector3 pivot = Agent.scenes.transform.position + Vector3.up * 1.29f;
            PlayerLoop.RunFrame(0.1f);
            Frame();
            Assert.Equal(9f, Vector3.Distance(camera.transform.position, pivot), 2);
            Assert.True(camera.transform.position.y > pivot.y);

            // Distance 5 is typed on the first of 30 frames of 0.1 s, and those 3 s ease the
            // camera from 9 down to 5.
            for (int i = 0; i < 30; i++)
            {
                PlayerLoop.RunFrame(0.1f);
                if (i == 0)
                {
                    GUIRecord.Type("距离", "5");
                }
                Frame();
            }
            Assert.Equal(5f, Vector3.Distance(camera.transform.position, pivot), 2);
            UIWindow.Hide((int)WND_ID.WND_CAMERA);
        }
    }
}
