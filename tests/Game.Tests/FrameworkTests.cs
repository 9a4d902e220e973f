/*
 * Checks the UI module framework and the agent action queue in the test world. ProbeModule names
 * ProbeWindow through the Window attribute. Registering the module builds the window's object
 * under the shared "windows" agent, and ProbeWindow's OnInitialize ties btn_ok to a click counter.
 * The second test queues two moves on a new agent, runs 20 frames of 0.1 s and checks that the
 * agent passes the first target and ends at the second.
 */
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using Xunit;

namespace Game.Tests
{
    [Window(typeof(ProbeWindow))]
    public class ProbeModule : Module
    {
        public ProbeWindow window
        {
            // The as cast makes this null when the module holds a window of another type.
            get { return m_window as ProbeWindow; }
        }
    }

    public class ProbeWindow : Window
    {
        public int clicks;

        protected override void OnInitialize()
        {
            AttachButton("btn_ok", (button, args) => clicks++);
        }
    }

    public class FrameworkTests : WorldTest
    {
        [Fact]
        public void ModuleWindowIsBuiltFromPlaceholderPrefabAndItsButtonClicks()
        {
            // The windows agent is created once and then kept for later tests.
            if (Agent.windows == null)
            {
                Agent.windows = new Agent();
                Agent.windows.Create(null, null, "windows", true, false, false);
            }

            ProbeModule module = Module.RegisterModule<ProbeModule>(true);
            GameObject go = Agent.windows.GetGameObject("ProbeWindow");
            Assert.NotNull(go);
            Assert.True(go.activeSelf);

            ProbeWindow window = module.window;
            Button button = go.transform.Find("btn_ok").GetComponent<Button>();
            button.onClick.Invoke();
            Assert.Equal(1, window.clicks);

            Assert.True(Module.UnRegisterModule<ProbeModule>());
            Assert.Null(Module.FindModule<ProbeModule>());
            // With the module unregistered, a click no longer reaches the window, so the count
            // stays at 1.
            button.onClick.Invoke();
            Assert.Equal(1, window.clicks);
        }

        [Fact]
        public void QueuedActionsRunInOrderAsFramesPass()
        {
            Agent agent = new Agent();
            agent.Create(null, null, "mover", true, false, false);
            agent.PostAction(UT_Action.TMoveTo.Create(0.5f, new Vector2(3, 4), false), UT_Action.TMoveTo.Create(0.5f, new Vector2(-1, 2), false));

            bool passedFirst = false;
            // Each move takes 0.5 s, so at 0.1 s per frame both finish within 10 frames and 20
            // leave slack. The first target is tested on every frame because the agent moves on
            // from it.
            for (int frame = 0; frame < 20; frame++)
            {
                PlayerLoop.RunFrame(0.1f);
                Agent.UpdateGameObject(0.1f);
                passedFirst |= (agent.position2 - new Vector2(3, 4)).magnitude < 1e-3f;
            }
            Assert.True(passedFirst);
            Assert.True((agent.position2 - new Vector2(-1, 2)).magnitude < 1e-3f);
            Assert.True(agent.Destroy());
            Assert.Null(Agent.FindAgent("mover"));
        }
    }
}
