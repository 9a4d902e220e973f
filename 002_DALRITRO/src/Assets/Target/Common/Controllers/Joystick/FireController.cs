/*
 * Turns a fire stick's offset into a camera-relative facing and writes the Fire button state into
 * the shared GSGameJoystickInputPayload while the stick is held.
 */
using UnityEngine;
using UT_Utility;

namespace Assets.Target.Common.Controllers.Joystick
{
    public class FireController :
		IJoystickController
	{
        public FireController()
        {
        }
        public void OnEnter(params object[] args)
        {

        }

        public void OnExit()
        {

        }

        /// <summary>
        /// Clamps the camera's yaw to ±180 degrees, converts it to radians and adds it to the
        /// stick's yaw, then takes sin for x and cos for y. A stick yaw of 0 with the camera at 90
        /// degrees gives (1, 0).
        /// </summary>
        private Vector2 CalculateForward(float fX, float fY)
        {
            float fRad = Helper.YawRadian(fX, fY);
            fRad += Helper.ClampAngle180(Camera.main.transform.eulerAngles.y) * Mathf.Deg2Rad;
            Vector2 vForward = new Vector2(Mathf.Sin(fRad), Mathf.Cos(fRad));

            return vForward;
        }

        public void OnBegin(float fX, float fY)
        {
            Vector2 vForward = this.CalculateForward(fX, fY);
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.Clicked).SetFaceForward(vForward);
        }

        public void OnControl(float fX, float fY)
        {
            Vector2 vForward = this.CalculateForward(fX, fY);
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.Clicked).SetFaceForward(vForward);
        }

        /// <summary>
        /// Releases Fire and leaves the last facing as it was.
        /// </summary>
        public void OnEnd(float fX, float fY)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.None);
        }

        public void OnOpen()
        {
        }

        public void OnClose()
        {
        }

        public void OnRender(float deltaTime)
        {

        }
    }
}
