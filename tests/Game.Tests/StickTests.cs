/*
 * Drives the dual-stick controls through their pointer events. It builds a windows root with a
 * canvas and camera, registers InGameSyncModule in dual-stick mode, attaches move and fire
 * controllers to JMove and JFire, and reads the payload they fill. The test checks that letting go
 * of the move stick over the tool window still clears Move, and that the fire knob returns to
 * centre with JMove closed.
 */
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Controllers.Joystick;
using UnityEngine;
using UnityEngine.EventSystems;
using UT_Core;
using UT_Modules;
using UT_UI;
using UT_Windows;
using Xunit;

namespace Game.Tests
{
    // The battle's sticks as InGameSyncModule sets them up in dual-stick mode: JMove, then JFire.
    public class StickTests : WorldTest
    {
        /// <summary>
        /// Sends one pointer press or release at a screen point straight to the EventTrigger on the
        /// window object at path, as a finger would.
        /// </summary>
        private static void Touch(string path, bool down, Vector2 at)
        {
            EventTrigger trigger = TestWorld.Find(path).GetComponent<EventTrigger>();
            PointerEventData pointer = new PointerEventData(EventSystem.current) { position = at };
            if (down)
                trigger.OnPointerDown(pointer);
            else
                trigger.OnPointerUp(pointer);
        }

        [Fact]
        public void AStickLetGoOverAToolWindowStopsAndAClosedStickLeavesTheOthersRendering()
        {
            Agent.windows = new Agent();
            Agent.windows.Create(null, null, "windows", true, false, false);
            Agent.windows.gameObject.AddComponent<Canvas>();
            new GameObject("相机").AddComponent<Camera>().transform.SetParent(Agent.windows.transform);
            InGameSyncModule module = Module.RegisterModule<InGameSyncModule>(true);
            module.InitUIMode(InGameSyncWindow.ControlPanelMode.DualStick);
            Joystick move = Joystick.Find("JMove");
            Joystick fire = Joystick.Find("JFire");
            move.Attach<MoveController>();
            fire.Attach<FireController>();
            module.SetControlPanelEnable(true);
            // The payload is shared, so the stick's button state can be read here right after each
            // touch.
            GSGameInputPayload payload = GSGameJoystickInputPayload.Instance.Payload;
            Vector2 held = new Vector2(Screen.width / 2f + 60f, Screen.height / 2f);

            // The finger is lifted over the tool menu: the role stops all the same.
            Touch("InGameSyncWindow/JMove", true, held);
            Assert.Equal(InputButtonState.Clicked, payload.GetButtonState(InputButton.Move));
            UIWindow tools = UIWindow.Responed<UT_Tool.EngineWindow>((int)WND_ID.WND_ENGINE, "工具", 120, 600);
            // The window rect's y is flipped against Screen.height, which puts the mouse 10 pixels
            // inside the tool window's top-left corner.
            Input.mousePosition = new Vector3(tools.rect.x + 10f, Screen.height - tools.rect.y - 10f, 0f);
            Touch("InGameSyncWindow/JMove", false, held);
            Assert.Equal(InputButtonState.None, payload.GetButtonState(InputButton.Move));
            Assert.False(move.Touched);
            UIWindow.Hide((int)WND_ID.WND_ENGINE);
            // Moving the mouse back keeps the later fire-stick touches off the tool window.
            Input.mousePosition = Vector3.zero;

            // With the move stick closed, the fire stick's knob still eases back once let go.
            Joystick.Close("JMove");
            Touch("InGameSyncWindow/Skill1/JFire", true, held);
            Touch("InGameSyncWindow/Skill1/JFire", false, held);
            RectTransform knob = TestWorld.Find("InGameSyncWindow/Skill1/JFire/touch").GetComponent<RectTransform>();
            Assert.NotEqual(Vector2.zero, knob.anchoredPosition);
            // Three refreshes of 0.1 s, 0.3 s in all, bring the knob from its offset back to zero.
            for (int i = 0; i < 3; i++)
                Joystick.Refresh(0.1f);
            Assert.Equal(Vector2.zero, knob.anchoredPosition);
            // The sticks are static: they go with the window, before the next test.
            Module.UnRegisterModule<InGameSyncModule>();
            // One frame runs after unregistering before the check, and by then JMove can no longer
            // be found.
            PlayerLoop.RunFrame(1f / 30f);
            Assert.Null(Joystick.Find("JMove"));
        }
    }
}
