/*
 * Owns every live LogicObject of a battle through a CacheableObjectManager and drives them:
 * creation from the shared data cache, turn input fan-out, per-frame ticks and content hashing.
 * Pending additions and removals are exposed as sets, and PostTickFrame hands callers the
 * manager's PostUpdate step. Hashing gives either one XOR over all objects or a per-object
 * breakdown whose records are reused across calls.
 */
using DALRITRO.Basic.Cache;
using DALRITRO.Sync.Data;
using System;
using System.Collections.Generic;
using com.chameleon.moba.entitys;

namespace DALRITRO.Sync.Controllers {
    public sealed class LogicObjectManager : SyncLogicContextHolder {
        private CacheableObjectManager<LogicObject> mObjectManager;

        internal LogicObjectManager(SyncLogicContext context) : base(context) {
            mLogicObjectHashDetails = new SortedDictionary<int, LogicObjectHash>();
            mObjectManager = new CacheableObjectManager<LogicObject>(true);
        }

        public HashSet<LogicObject> ObjectsToAdd { get { return mObjectManager.ObjectsToAdd; } }
        public HashSet<LogicObject> ObjectsToRemove { get { return mObjectManager.ObjectsToRemove; } }
        public int Count { get { return mObjectManager.Count; } }

        public T GetObjectByID<T>(int syncObjectID) where T : LogicObject {
            return mObjectManager.GetObjectByID<T>(syncObjectID);
        }

        public LogicObject GetObjectByID(int syncObjectID) {
            return mObjectManager.GetObjectByID(syncObjectID);
        }

        public bool RemoveObjectByID(int syncObjectID) {
            return mObjectManager.RemoveObjectByID(syncObjectID);
        }

        /// <summary>
        /// T is not used; this removes by ID the same way as the non-generic overload.
        /// </summary>
        public bool RemoveObjectByID<T>(int syncObjectID) {
            return mObjectManager.RemoveObjectByID(syncObjectID);
        }

        /// <summary>
        /// Takes an instance from the context's data cache, gives it the context so RemoveSelf and
        /// logic ticks can reach the managers, then registers it and returns that same object.
        /// </summary>
        public T CreateLogicObjectByType<T>() where T : LogicObject, new() {
            T obj = Context.DataCache.CreateOrReuse<T>();
            obj.SetContext(Context);
            this.AddObject(obj);

            return obj;
        }

        public void AddObject(LogicObject obj) {
            mObjectManager.AddObject(obj);
        }

        /// <summary>
        /// Every object with a handler gets the same TurnData. Each assignment fires that handler's
        /// onTurnDataChanged and shifts its previous turn.
        /// </summary>
        public void ApplyTurnData(TurnData data) {
            foreach (LogicObject obj in mObjectManager) {
                if (obj.TurnDataHandler != null) {
                    obj.TurnDataHandler.TurnData = data;
                }
            }
        }

        #region Hash Calculation
        private SortedDictionary<Int32, LogicObjectHash> mLogicObjectHashDetails = null;

        /// <summary>
        /// Each object's hash record is kept by ObjectID and reused on later calls, so the returned
        /// list holds shared instances that the next call overwrites. Records for removed objects
        /// stay in the dictionary until Reset.
        /// </summary>
        public List<LogicObjectHash> QueryHashDetails() {
            List<LogicObjectHash> inspectors = new List<LogicObjectHash>();
            foreach (var each in mObjectManager) {
                LogicObject obj = each as LogicObject;

                LogicObjectHash detail = null;
                if (!mLogicObjectHashDetails.TryGetValue(obj.ObjectID, out detail)) {
                    detail = Context.DataCache.CreateOrReuse<LogicObjectHash>();
                    mLogicObjectHashDetails[obj.ObjectID] = detail;
                }

                if (detail != null) {
                    detail.setObjectid(obj.ObjectID);
                    detail.setBattlestate(obj.GetBattleStateHashCode());
                    detail.setProperty(obj.GetPropertyHashCode());
                    detail.setTransform(obj.GetTransformHashCode());

                    inspectors.Add(detail);
                }
            }

            return inspectors;
        }

        public Int32 GetContentHash() {
            Int32 hash = 0;

            // The order of objects does not change the XOR. With no objects the hash is 0, and two
            // objects with equal content hashes cancel each other.
            foreach (LogicObject obj in mObjectManager) {
                hash ^= obj.GetContentHashCode();
            }

            return hash;
        }
        #endregion

        #region 遍历
        public void Foreach(Action<LogicObject> action) {
            mObjectManager.Foreach(action);
        }

        public bool Filter<T>(Predicate<T> filterFunc, List<T> result) where T : LogicObject {
            return mObjectManager.Filter<T>(filterFunc, result);
        }

        #region For LINQ
        public T Find<T>(Predicate<T> filterFunc) where T : LogicObject {
            return mObjectManager.Find<T>(filterFunc);
        }

        public void Foreach<T>(Action<T> action) where T : LogicObject, new() {
            mObjectManager.Foreach<T>(action);
        }
        #endregion
        #endregion

        #region Life Cycle
        public void TickLogicFrame() {
            foreach (LogicObject obj in mObjectManager) {
                obj.TickLogicFrame(this.Context);
            }
        }

        public void PostTickFrame() {
            mObjectManager.PostUpdate();
        }

        public void RemoveAll() {
            mObjectManager.RemoveAll();
        }

        public void Reset() {
            mObjectManager.Reset();
            // Also drops the hash records kept by QueryHashDetails.
            mLogicObjectHashDetails.Clear();
        }
        #endregion
    }
}
