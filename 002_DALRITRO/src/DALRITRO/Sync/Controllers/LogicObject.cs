/*
 * Base simulation object for the fixed-point logic side. It holds position and facing vectors,
 * runs per-frame logic through an overridable hook, and folds its state into XOR hashes used to
 * compare content. Reset returns a recycled object to zero vectors and ID 0. SetContext must be
 * called before RemoveSelf.
 */
using DALRITRO.Basic.Cache;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Data;
using Assets.Target.App.Game.Battle.Actors.Component;

namespace DALRITRO.Sync.Controllers {
    public class LogicObject : ManagedRecycableObject, IContentVarifiable, ISyncLogicProcessor {
        protected SyncLogicContext m_context;

        /// <summary>
        /// 世界坐标位置
        /// </summary>
        public FixVec2 Position { get; set; }

        /// <summary>
        /// 移动朝向
        /// </summary>
        public FixVec2 MoveForward { get; set; }
        
        /// <summary>
        /// 面对朝向
        /// </summary>
        public FixVec2 FaceForward { get; set; }

        public AbilitySystemComponent AbilitySystem { get; set; }
        public AbsSyncTurnDataHandler TurnDataHandler { get; set; }

        public SyncLogicContext context { get { return m_context; } }

        public void SetContext(SyncLogicContext context) {
            m_context = context;
        }

        public virtual int GetTransformHashCode() {
            int hash = 0;

            // XOR makes the result independent of order but lets equal parts cancel: if Position
            // and MoveForward have the same hash, they cancel to 0 and only FaceForward's hash
            // remains.
            hash ^= Position.GetHashCode();
            hash ^= MoveForward.GetHashCode();
            hash ^= FaceForward.GetHashCode();

            return hash;
        }

        /// <summary>
        /// Returns 0 here; subclasses override this and GetBattleStateHashCode to add their own
        /// state.
        /// </summary>
        public virtual int GetPropertyHashCode() {
            int hash = 0;

            return hash;
        }

        public virtual int GetBattleStateHashCode() {
            int hash = 0;

            return hash;
        }

        public int GetContentHashCode() {
            int hash = 0;

            hash ^= GetTransformHashCode();
            hash ^= GetPropertyHashCode();
            hash ^= GetBattleStateHashCode();

            return hash;
        }

        public override void Reset() {
            // AbilitySystem and the context are left as they are, so a reused object keeps them
            // until they are set again.
            TurnDataHandler = null;
            ObjectID = 0;
            Position = FixVec2.Zero;
            MoveForward = FixVec2.Zero;
            FaceForward = FixVec2.Zero;
        }

        public void RemoveSelf() {
            context.LogicObjectMgr.RemoveObjectByID(this.ObjectID);
        }

        #region 帧运算逻辑
        protected virtual void OnTickLogicFrame(SyncLogicContext context) { }
        public void TickLogicFrame(SyncLogicContext context) {
            OnTickLogicFrame(context);
        }
        #endregion
    }
}
