namespace UT_Joystick
{
    /// <summary>
    /// The tunable values of a third-person controller: speeds, the camera's yaw, pitch and
    /// distance around the target, and its offsets from the target.
    /// </summary>
    public class ThirdPersonData
    {
        public float m_MoveSpeed;
        public float m_RotateSpeed;
        public float m_CameraSpeed;
        public float m_CameraYawDegree;
        public float m_CameraPitchDegree;
        public float m_Distance;
        public float m_Vertical;
        public float m_Horizontal;
        public float m_smoothTime = 0.2f;
        public float m_DebugSpeed = 1.0f;
    }
}
