/*
 * Base visual object that mirrors a bound LogicObject with Unity-typed position and facing
 * properties and batches their changes. Setters mark a dirty bit only on a real change. Each
 * render tick runs OnTickRenderFrame, then OnPostTickRenderFrame, which by default reports all
 * dirty bits at once through OnPropertyChanged and clears them.
 */
using System;
using DALRITRO.Basic.Cache;
using DALRITRO.Sync.Data;
using UnityEngine;
using Assets.Target.Common.Tools;

namespace DALRITRO.Sync.Controllers {
    public class RenderObject : ManagedRecycableObject, ISyncRenderProcessor {
        #region For SyncProperties
        [FlagsAttribute]
        public enum PropertyType {
            None            = 0,
            Position        = 1 << 0,
            MoveForward     = 1 << 1,
            FaceForward     = 1 << 2,
            MoveActived     = 1 << 3,
            /// <summary>
            /// All sets every bit (~0 is -1), so it also covers any flag added later.
            /// </summary>
            All             = ~None
        }

        private Vector3 m_Position = default(Vector3);
        private Vector2 m_MoveForward = default(Vector2);
        private Vector2 m_FaceForward = default(Vector2);
        private bool m_MoveActived = default(bool);
        /// <summary>
        /// Starts at All so the first PostPropertyUpdate reports every property, even ones never
        /// set.
        /// </summary>
        private PropertyType m_PropertyDirtyFlag = PropertyType.All;

        /// <summary>
        /// 世界坐标位置
        /// </summary>
        public Vector3 Position {
            get { return m_Position; }
            set { if (m_Position != value) { m_Position = value; m_PropertyDirtyFlag |= PropertyType.Position; } }
        }

        /// <summary>
        /// 跑步前进方向
        /// </summary>
        public Vector2 MoveForward {
            get { return m_MoveForward; }
            set { if (m_MoveForward != value) { m_MoveForward = value; m_PropertyDirtyFlag |= PropertyType.MoveForward; } }
        }

        /// <summary>
        /// 面向
        /// </summary>
        public Vector2 FaceForward {
            get { return m_FaceForward; }
            set { if (m_FaceForward != value) { m_FaceForward = value; m_PropertyDirtyFlag |= PropertyType.FaceForward; } }
        }

        /// <summary>
        /// 跑步中状态
        /// </summary>
        public bool MoveActived {
            get { return m_MoveActived; }
            set { if (m_MoveActived != value) { m_MoveActived = value; m_PropertyDirtyFlag |= PropertyType.MoveActived; } }
        }

        public void AppendDirtyFlag(PropertyType flag) {
            m_PropertyDirtyFlag |= flag;
        }

        public void ClearDirtyFlag(PropertyType flag) {
            // Example: a dirty mask of Position|FaceForward (5) cleared of Position leaves
            // FaceForward (4).
            m_PropertyDirtyFlag &= ~flag;
        }

        public void PostPropertyUpdate() {
            if (m_PropertyDirtyFlag != PropertyType.None) {
                // Called only when some bit is set; the mask is reset afterward either way.
                OnPropertyChanged(m_PropertyDirtyFlag);
            }
            m_PropertyDirtyFlag = PropertyType.None;
        }

        protected virtual void OnPropertyChanged(PropertyType changedProperties) { }
        #endregion

        private LogicObject mLogicObjectBinding = null;

        ////////////////////////////////////////////////////////////////////////////////
        // Properties

        public LogicObject LogicObjectBinding {
            get { return mLogicObjectBinding; }
            set {
                // Assigning the current binding is a no-op, so the hooks do not rerun.
                // onUnbindLogic runs while the old object is still bound, and onBindLogic runs
                // after the new one is stored. Setting null only unbinds.
                if (mLogicObjectBinding == value) {
                    return;
                }
                if (mLogicObjectBinding != null) {
                    onUnbindLogic();
                }
                mLogicObjectBinding = value;
                if (mLogicObjectBinding == null) {
                    return;
                }
                onBindLogic();
            }
        }

        public override void Reset() {
            // Restoring All makes a reused object report every property on its first post-tick.
            m_PropertyDirtyFlag = PropertyType.All;
        }

        protected virtual void onBindLogic() { }

        protected virtual void onUnbindLogic() { }

        #region Life Cycle

        protected virtual void OnTickRenderFrame(float deltaTime) {
        }

        protected virtual void OnPostTickRenderFrame(float deltaTime) {
            // An override that skips this base call leaves dirty bits uncleared and
            // OnPropertyChanged uncalled.
            PostPropertyUpdate();
        }

        public void TickRenderFrame(float deltaTime) {
            OnTickRenderFrame(deltaTime);
            OnPostTickRenderFrame(deltaTime);
        }
        #endregion
    }
}
