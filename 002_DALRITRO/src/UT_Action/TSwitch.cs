/*
 * A scene-change action: when it begins it hides the target, destroys the source scene and starts
 * loading the destination asynchronously. When the load finishes, the callback stops the action,
 * shows the target again and moves it to the stored x and z position.
 */
namespace UT_Action {
    using UT_Core;

    public class TSwitch : TAction {
        // 常规参数
        private string m_sceneFrom;
        private string m_sceneTo;
        /// <summary>
        /// With m_Z, the position the target is moved to in the new scene.
        /// </summary>
        private float m_X;
        private float m_Z;

        // 公有属性
        public string mapFrom {
            get { return m_sceneFrom; }
        }

        // 构造函数
        public TSwitch() {
        }

        // 创建方法
        public static TSwitch Create(string sceneFrom, string sceneTo, float x, float z) {
            TSwitch ret = new TSwitch();
            ret.m_sceneFrom = sceneFrom;
            ret.m_sceneTo = sceneTo;
            ret.m_X = x;
            ret.m_Z = z;
            // Created with a limit time of -1; OnLoadedScene stops the action.
            ret.OnCreate(-1.0f);
            return ret;
        }

        // 运行方法
        public override void RunWithTarget(Agent target) {
            // Only stores the target and does not call the base method.
            m_Target = target;
        }

        // 开始方法
        public override void OnBegin() {
            base.OnBegin();
            m_Target.Hide();
            Scene.Destroy(m_sceneFrom);
            // Loading is asynchronous, so the target stays hidden until OnLoadedScene runs.
            Scene.CreateAsync(m_sceneTo, OnLoadedScene, new object[0]);
        }

        public override TAction Clone() {
            TAction act = Create(m_sceneFrom, m_sceneTo, m_X, m_Z).SetBegin(m_beginCall, m_beginArgs).SetEnd(m_endCall, m_endArgs);
            act.Reset(m_runTime, m_isPause);
            act.CloneEvent(this);
            return act;
        }

        // 事件方法
        private void OnLoadedScene(Scene scene, object[] args) {
            // The action is stopped before the target is shown and moved to x and z.
            Stop();
            m_Target.Show();
            m_Target.MoveTo(m_X, m_Z);
        }
    }
}
