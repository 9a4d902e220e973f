/*
 * Keeps the current and prior turn input for one object and tells the subclass each time the
 * current one is assigned.
 */
using DALRITRO.Sync.Data;

namespace DALRITRO.Sync.Controllers {
    public abstract class AbsSyncTurnDataHandler {
        private TurnData mTurnData = null;
        private TurnData mPreviousTurnData = null;

        /// <summary>
        /// 当 AbsSyncTurnDataHandler.TurnData 属性发生变化时，会回调该方法，子类可以使用此方法处理数据变化后对应的逻辑
        /// </summary>
        protected abstract void onTurnDataChanged();

        /// <summary>
        /// 当前帧的操作输入
        /// </summary>
        public TurnData TurnData {
            get { return mTurnData; }
            set {
                // Shifted before the hook runs, so onTurnDataChanged sees both values; assigning
                // the same object twice leaves both equal.
                mPreviousTurnData = mTurnData;
                mTurnData = value;
                onTurnDataChanged();
            }
        }

        /// <summary>
        /// 再前一次的操作输入
        /// </summary>
        public TurnData PreviousTurnData {
            get { return mPreviousTurnData; }
            set { mPreviousTurnData = value; }
        }
    }
}
