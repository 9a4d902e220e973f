/*
 * Keeps render objects in step with logic objects. Each TickFrame first consumes the adapter's
 * lists of added and removed logic IDs, creating and binding or unbinding and removing render
 * objects. It then ticks every render object with the frame delta.
 */
using DALRITRO.Basic.Cache;
using DALRITRO.Sync.Data;

namespace DALRITRO.Sync.Controllers {
    public sealed class RenderObjectManager : SyncLogicContextHolder {
        private CacheableObjectManager<RenderObject> mObjectManager;

        #region 公共
        internal RenderObjectManager(SyncLogicContext context) : base(context) {
            mObjectManager = new CacheableObjectManager<RenderObject>(true);
        }

        public int Count {
            get { return mObjectManager.Count; }
        }

        public RenderObject GetObjectByID(int renderObjectID) {
            return mObjectManager.GetObjectByID(renderObjectID);
        }

        public void AddObject(RenderObject data) {
            mObjectManager.AddObject(data);
        }

        public T GetObjectByID<T>(int renderObjectID) where T : RenderObject {
            return mObjectManager.GetObjectByID<T>(renderObjectID);
        }

        public bool RemoveObjectByID(int syncObjectID) {
            return mObjectManager.RemoveObjectByID(syncObjectID);
        }

        /// <summary>
        /// 通过监听 LogicObjectManager 数据增删自动驱动其表现对象的表现循环
        /// </summary>
        public void TickSyncByLogic() {
            // IDs whose logic object is already gone are skipped. The adapter builds the render
            // object, and binding it triggers its onBindLogic.
            foreach (var each in Context.ObjectAdapter.LogicIDToAdd) {
                LogicObject logicObject = Context.LogicObjectMgr.GetObjectByID(each);
                if (logicObject != null) {
                    RenderObject renderObject = Context.ObjectAdapter.CreateRenderObjectByLogicObject(logicObject);

                    if (renderObject != null) {
                        renderObject.LogicObjectBinding = logicObject;
                    }
                }
            }
            // Cleared after use so each ID is handled in one tick only.
            Context.ObjectAdapter.LogicIDToAdd.Clear();

            mObjectManager.PostUpdate();

            foreach (var each in mObjectManager) {
                RenderObject renderObject = each as RenderObject;

                // Every render object here must still have a binding, because its ObjectID is read
                // without a null check.
                if (Context.ObjectAdapter.LogicIDToRemove.Contains(renderObject.LogicObjectBinding.ObjectID)) {
                    // Unbinding before removal lets onUnbindLogic run while the old logic object
                    // is still held.
                    renderObject.LogicObjectBinding = null;
                    RemoveObjectByID(renderObject.ObjectID);
                    continue;
                }
            }
            Context.ObjectAdapter.LogicIDToRemove.Clear();

            mObjectManager.PostUpdate();
        }
        #endregion

        #region For LINQ
        public bool Filter<T>(System.Predicate<T> filterFunc, System.Collections.Generic.List<T> result) where T : RenderObject {
            return mObjectManager.Filter<T>(filterFunc, result);
        }

        public T Find<T>(System.Predicate<T> filterFunc) where T : RenderObject {
            return mObjectManager.Find<T>(filterFunc);
        }

        public void Foreach(System.Action<RenderObject> action) {
            mObjectManager.Foreach(action);
        }

        public void Foreach<T>(System.Action<T> action) where T : RenderObject, new() {
            mObjectManager.Foreach<T>(action);
        }
        #endregion

        #region 生命周期

        public void TickFrame(float delta) {
            // Syncing first means additions and removals from the logic side are handled before
            // any render object ticks this frame.
            TickSyncByLogic();

            foreach (var each in mObjectManager) {
                RenderObject obj = each as RenderObject;
                obj.TickRenderFrame(delta);
            }
        }

        public void Reset() {
            mObjectManager.Reset();
        }
        #endregion
    }
}
