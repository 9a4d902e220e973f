/*
 * Provides one lazily created, shared builder around a single GSGameInputPayload. Its setters
 * normalize directions before converting them to fixed point and return the builder so calls can
 * be chained; Payload exposes the object they write to.
 */
using chameleon;
using DALRITRO.Basic.FixNum;
using static DALRITRO.Sync.Data.InputData;
using UnityEngine;

namespace Assets.Target.Common.Controllers
{
    public class GSGameJoystickInputPayload
    {
        private static GSGameJoystickInputPayload sInstance;

        private GSGameJoystickInputPayload ()
	    {
            
        }
        
        public static GSGameJoystickInputPayload Instance
        {
            get { 
                if(sInstance == null)
                    sInstance = new GSGameJoystickInputPayload();
                return sInstance;
            }
        }

        private GSGameInputPayload mPayload = new GSGameInputPayload();
        public GSGameInputPayload Payload
        {
            get { 
                return mPayload; 
            }
        }

        public GSGameJoystickInputPayload SetMoveForward(Vector2 forward)
        {
            // Normalizing keeps only the direction. Unity returns a zero vector for a near-zero
            // input, so a released stick gives a zero move.
            Vector2 normalForce= forward.normalized;
            mPayload.MoveForward = normalForce.ToFix();
            return this;
        }

        public GSGameJoystickInputPayload SetFaceForward(Vector2 forward)
        {
            Vector2 normalForce = forward.normalized;
            mPayload.FaceForward = normalForce.ToFix();
            return this;
        }
        
        public GSGameJoystickInputPayload SetButtonState(InputButton button, InputButtonState buttonState)
        {
            mPayload.SetButtonState(button, buttonState);
            return this;
        }
    }
}
