/*
 * Holds one player's input for a turn in fixed-point form: a move direction, a face direction and
 * a bit set of clicked buttons. Clone copies all three into an object taken from the cache when
 * one is available, and Reset clears the buttons so the object can be reused. Read and Write carry
 * the values through a battle log as five Int32 values in a fixed order. GetContentHashCode folds
 * the same raw values into one int.
 */
using DALRITRO.Basic;
using DALRITRO.Basic.Cache;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Data;
using DALRITRO.Sync.Data.BattleLog;
using static DALRITRO.Sync.Data.InputData;
using UnityEngine;

namespace Assets.Target.Common.Controllers
{
    public class GSGameInputPayload:AbsPayloadData
    {
        /// <summary>
        /// Every reference to None points at the same object, so any change made to it is seen by
        /// all users.
        /// </summary>
        public static readonly GSGameInputPayload None = new GSGameInputPayload();
        private FixVec2 mMoveForward;          
        private FixVec2 mFaceForward;
        private InputButton mButtonClickedStates;  

        public GSGameInputPayload()
        {

        }

        public FixVec2 MoveForward
        {
            set
            {
                this.mMoveForward = value;
            }
            get
            {
                return mMoveForward;
            }
        }

        public FixVec2 FaceForward
        {
            set
            {
                this.mFaceForward = value;
            }
            get
            {
                return mFaceForward;
            }
        }

        public InputButton clickedButtons
        {
            get
            {
                return mButtonClickedStates;
            }
        }

       /// <summary>
       /// Takes the raw int form of the button flags, the same value Write stores. No bits are
       /// checked, so any int is accepted as a flag set.
       /// </summary>
       public void SetButtonStatesData(int data)
        {
            mButtonClickedStates = (InputButton)data;
        }

        public int GetButtonStatesData()
        {
            return (int)mButtonClickedStates;
        }

        /// <summary>
        /// HasFlag needs every bit of button to be set, so a combined flag reports Clicked only
        /// when all of its buttons are clicked.
        /// </summary>
        public InputButtonState GetButtonState(InputButton button)
        {
            if (mButtonClickedStates.HasFlag(button))
                return InputButtonState.Clicked;
            return InputButtonState.None;
        }

        public void SetButtonState(InputButton button, InputButtonState state)
        {
            // None clears the bits and Clicked sets them; any other state leaves the flags
            // unchanged.
            switch (state)
            {
                case InputButtonState.None:
                    mButtonClickedStates &= ~button;
                    break;
                case InputButtonState.Clicked:
                    mButtonClickedStates |= button;
                    break;
                default:
                    break;
            }
        }

        public override object Clone()
        {
            GSGameInputPayload cloneObject;
            // Taking the object from the cache avoids a new allocation per clone. All three fields
            // are overwritten, so values left in a reused object are replaced.
            ObjectCache cache = GetCache();
            if (cache != null)
            {
                cloneObject = cache.CreateOrReuse<GSGameInputPayload>();
            }
            else
            {
                cloneObject = new GSGameInputPayload();
            }

            cloneObject.mFaceForward = mFaceForward;
            cloneObject.mMoveForward = mMoveForward;
            cloneObject.mButtonClickedStates = mButtonClickedStates;

            return cloneObject;
        }

        /// <summary>
        /// Only the button flags are cleared; the move and face vectors keep their values until
        /// they are overwritten.
        /// </summary>
        public override void Reset()
        {
            mButtonClickedStates = InputButton.None;
        }

        /// <summary>
        /// XORs the flag int with the four raw fixed-point components, so the order of the terms
        /// does not change the result.
        /// </summary>
        public override int GetContentHashCode()
        {
            int hash = 0;
            hash ^= (int)mButtonClickedStates;
            hash ^= mMoveForward.x.Raw;
            hash ^= mMoveForward.y.Raw;
            hash ^= mFaceForward.x.Raw;
            hash ^= mFaceForward.y.Raw;
            return hash;
        }

        /// <summary>
        /// Reads the fields in the order Write emits them: buttons, move x, move y, face x, face y.
        /// It returns false at the first failed read, and fields read before that point are already
        /// updated.
        /// </summary>
        public override bool Read(BattleLogContext context)
        {
            bool isSuccess = true;

            int buttomWrap = 0;
            isSuccess &= context.IO.ReadInt32(out buttomWrap);
            if (!isSuccess)
                return isSuccess;
            mButtonClickedStates = (InputButton)buttomWrap;

            int moveRawX, moveRawY;
            isSuccess &= context.IO.ReadInt32(out moveRawX);
            if (!isSuccess)
                return isSuccess;
            isSuccess &= context.IO.ReadInt32(out moveRawY);
            if (!isSuccess)
                return isSuccess;
            mMoveForward = new FixVec2(new Fix(moveRawX), new Fix(moveRawY));

            int faceRawX, faceRawY;
            isSuccess &= context.IO.ReadInt32(out faceRawX);
            if (!isSuccess)
                return isSuccess;
            isSuccess &= context.IO.ReadInt32(out faceRawY);
            if (!isSuccess)
                return isSuccess;
            this.FaceForward = new FixVec2(new Fix(faceRawX), new Fix(faceRawY));

            return isSuccess;
        }


        /// <summary>
        /// Any change to this order or count must be mirrored in Read, or existing logs are
        /// misread.
        /// </summary>
        public override bool Write(BattleLogContext context)
        {
            bool isSuccess = true;
            isSuccess &= context.IO.WriteInt32((int)mButtonClickedStates);
            if (!isSuccess)
                return isSuccess;
            isSuccess &= context.IO.WriteInt32(MoveForward.x.Raw);
            if (!isSuccess)
                return isSuccess;
            isSuccess &= context.IO.WriteInt32(MoveForward.y.Raw);
            if (!isSuccess)
                return isSuccess;
            isSuccess &= context.IO.WriteInt32(FaceForward.x.Raw);
            if (!isSuccess)
                return isSuccess;
            isSuccess &= context.IO.WriteInt32(FaceForward.y.Raw);
            if (!isSuccess)
                return isSuccess;
            return isSuccess;
        }
    }
}
