/*
 * Turns a move stick's offset into a camera-relative direction and writes the Move button state
 * into the shared GSGameJoystickInputPayload.
 */
using UnityEngine;
using UT_Utility;

namespace Assets.Target.Common.Controllers.Joystick
{
    public class MoveController : IJoystickController
    {
        public MoveController()
        {
        }
        public void OnEnter(params object[] args)
        {

        }

        public void OnExit()
        {

        }

        /// <summary>
        /// Rotates the stick's yaw by the camera's yaw, clamped to ±180 degrees and converted to
        /// radians, and returns the unit vector (sin, cos). With the camera at -90 degrees, a stick
        /// yaw of 0 gives (-1, 0).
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
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move, InputButtonState.Clicked).SetMoveForward(vForward);
        }

        public void OnControl(float fX, float fY)
        {
            Vector2 vForward = this.CalculateForward(fX, fY);
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move, InputButtonState.Clicked).SetMoveForward(vForward);
        }

        /// <summary>
        /// Clears Move and leaves the last move direction as it was.
        /// </summary>
        public void OnEnd(float fX, float fY)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move, InputButtonState.None);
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
