using chameleon.sync.controllers.game.actors.role;
using UnityEngine;
using UT_Core;
using UT_UI;

namespace UT_Joystick
{
    /// <summary>
    /// The camera debugger: a third-person controller that, while this window is open, places the
    /// main camera ("相机") around the self role (the scenes root when there is none) after each
    /// frame's updates, with the values edited here. Opened with the battle's move stick, which may
    /// be null.
    /// </summary>
    public class ThirdPersionWindow : UIWindow
    {
        /// <summary>
        /// ThirdPerson with the values its Deserialize falls back to.
        /// </summary>
        private class Controller : ThirdPerson
        {
            public Controller() : base(true, 10.0f, 100.0f, 20.0f, 0.0f, 140.0f, 120.0f, 220.0f, 9.0f, 1.0f, 15.0f, 1.29f)
            {
            }
        }

        /// <summary>
        /// Runs the controller late in the frame, after the battle's own camera follow; it goes
        /// when the window is closed.
        /// </summary>
        private class Driver : MonoBehaviour
        {
            public ThirdPersionWindow window;

            private void LateUpdate()
            {
                if (!window.isShow)
                {
                    Destroy(this);
                    return;
                }
                window.Drive();
            }
        }

        private Joystick m_joystick;
        private Controller m_controller = new Controller();

        protected override void OnCreate(params object[] args)
        {
            base.OnCreate(args);
            m_joystick = new Joystick(args.Length > 0 ? args[0] as Assets.Target.Common.Controllers.Joystick.Joystick : null);
            m_joystick.MainCamera = Agent.scenes.GetComponent<Camera>("相机");
            m_joystick.Target = FindTarget();
            m_controller.OnEnter(m_joystick);
            m_controller.Deserialize();
            if (m_joystick.MainCamera != null)
            {
                m_joystick.MainCamera.gameObject.AddComponent<Driver>().window = this;
            }
        }

        private static GameObject FindTarget()
        {
            Transform role = RenderRole.Self != null ? RenderRole.Self.GetRenderTransform() : null;
            return role != null ? role.gameObject : Agent.scenes.gameObject;
        }

        /// <summary>
        /// Follows the self role, which comes and goes with the battles, and places the camera:
        /// refreshing makes the update do it every frame.
        /// </summary>
        private void Drive()
        {
            GameObject target = FindTarget();
            if (target != m_joystick.Target)
            {
                m_joystick.Target = target;
                m_controller.OnEnter(m_joystick);
            }
            m_controller.OnRefresh();
            m_controller.OnUpdate(m_joystick, Time.deltaTime);
        }

        protected override void OnRender(int nID)
        {
            GameObject target = m_joystick.Target;
            GUILayout.Label(string.Format("目标:{0} {1}", target.name, target.transform.position));
            if (m_joystick.MainCamera != null)
            {
                GUILayout.Label(string.Format("相机:{0} {1}", m_joystick.MainCamera.transform.position, m_joystick.MainCamera.transform.eulerAngles));
            }

            m_controller.m_MoveSpeed = UIHelper.FloatField("移动速度", 80, m_controller.m_MoveSpeed);
            m_controller.m_RotateSpeed = UIHelper.FloatField("转动速度", 80, m_controller.m_RotateSpeed);
            m_controller.m_CameraSpeed = UIHelper.FloatField("相机速度", 80, m_controller.m_CameraSpeed);
            m_controller.m_smoothTime = UIHelper.FloatField("平滑时间", 80, m_controller.m_smoothTime);
            m_controller.m_Vertical = UIHelper.FloatField("垂直", 80, m_controller.m_Vertical);
            m_controller.m_Horizontal = UIHelper.FloatField("水平", 80, m_controller.m_Horizontal);
            m_controller.m_DebugSpeed = UIHelper.FloatField("调试速度", 80, m_controller.m_DebugSpeed);
            // Yaw, pitch and distance ease toward what is typed, as Restore sets them.
            float yaw = UIHelper.FloatField("偏航", 80, m_controller.m_CameraYawDegree);
            float pitch = UIHelper.FloatField("俯仰", 80, m_controller.m_CameraPitchDegree);
            float distance = UIHelper.FloatField("距离", 80, m_controller.m_Distance);
            if (yaw != m_controller.m_CameraYawDegree || pitch != m_controller.m_CameraPitchDegree || distance != m_controller.m_Distance)
            {
                m_controller.Restore(pitch, yaw, distance);
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("还原"))
            {
                m_controller.Restore();
            }
            if (GUILayout.Button("保存"))
            {
                m_controller.Serialize();
            }
            if (GUILayout.Button("读取"))
            {
                m_controller.Deserialize();
            }
            if (GUILayout.Button("关闭"))
            {
                m_controller.OnExit(m_joystick);
                Hide();
                return;
            }
            GUILayout.EndHorizontal();
        }
    }
}
