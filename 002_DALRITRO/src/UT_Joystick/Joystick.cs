using UnityEngine;

namespace UT_Joystick
{
    /// <summary>
    /// What a third-person controller steers with: the on-screen stick of the battle
    /// (Assets.Target.Common.Controllers.Joystick, may be null), the target it moves and the camera
    /// it places.
    /// </summary>
    public class Joystick
    {
        private Assets.Target.Common.Controllers.Joystick.Joystick m_stick;

        public GameObject Target;
        public Camera MainCamera;

        public Joystick(Assets.Target.Common.Controllers.Joystick.Joystick stick)
        {
            m_stick = stick;
        }

        public bool Touched
        {
            get { return m_stick != null && m_stick.Touched; }
        }

        public bool fixedCamera
        {
            get { return m_stick != null && m_stick.FixedCamera; }
        }

        public int TouchID
        {
            get { return m_stick != null ? m_stick.TouchID : -1; }
        }
    }
}
