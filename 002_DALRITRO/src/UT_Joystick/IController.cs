namespace UT_Joystick
{
    /// <summary>
    /// A controller driven through a joystick: entered with it, updated each frame, exited.
    /// </summary>
    public interface IController
    {
        void OnEnter(Joystick joystick, params object[] args);
        void OnExit(Joystick joystick);
        void OnUpdate(Joystick joystick, float deltaTime);
    }
}
