namespace DALRITRO.Basic.Cache
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Keeps managed objects by ID, in ID order. IDs are handed out 1, 2, 3... in the order the
    /// objects are added, so every client numbers the same objects alike. In delayed mode adds
    /// and removes wait in ObjectsToAdd/ObjectsToRemove until PostUpdate, so the objects can be
    /// walked while they change. A removed object is recycled.
    /// </summary>
    public class CacheableObjectManager<T> : IEnumerable<T> where T : ManagedRecycableObject
    {
        private readonly bool mDelayed;
        private readonly SortedDictionary<int, T> mObjects = new SortedDictionary<int, T>();
        private readonly HashSet<T> mObjectsToAdd = new HashSet<T>();
        private readonly HashSet<T> mObjectsToRemove = new HashSet<T>();
        private int mLastID;

        public CacheableObjectManager(bool delayed)
        {
            mDelayed = delayed;
        }

        public HashSet<T> ObjectsToAdd { get { return mObjectsToAdd; } }
        public HashSet<T> ObjectsToRemove { get { return mObjectsToRemove; } }

        /// <summary>Objects in the manager, not counting pending adds.</summary>
        public int Count { get { return mObjects.Count; } }

        public void AddObject(T obj)
        {
            obj.ObjectID = ++mLastID;
            if (mDelayed)
                mObjectsToAdd.Add(obj);
            else
                mObjects.Add(obj.ObjectID, obj);
        }

        /// <summary>Finds an object by ID, a pending add included.</summary>
        public T GetObjectByID(int id)
        {
            T obj;
            if (mObjects.TryGetValue(id, out obj))
                return obj;
            foreach (T each in mObjectsToAdd)
            {
                if (each.ObjectID == id)
                    return each;
            }
            return null;
        }

        public U GetObjectByID<U>(int id) where U : T
        {
            return GetObjectByID(id) as U;
        }

        /// <summary>False when no object has the ID. A pending add is dropped at once.</summary>
        public bool RemoveObjectByID(int id)
        {
            T obj = GetObjectByID(id);
            if (obj == null)
                return false;
            if (mObjectsToAdd.Remove(obj))
            {
                obj.Recycle();
                return true;
            }
            if (mDelayed)
            {
                mObjectsToRemove.Add(obj);
                return true;
            }
            mObjects.Remove(id);
            obj.Recycle();
            return true;
        }

        /// <summary>Commits pending adds, then pending removes.</summary>
        public void PostUpdate()
        {
            if (mObjectsToAdd.Count > 0)
            {
                List<T> added = new List<T>(mObjectsToAdd);
                added.Sort((a, b) => a.ObjectID.CompareTo(b.ObjectID));
                mObjectsToAdd.Clear();
                foreach (T obj in added)
                    mObjects.Add(obj.ObjectID, obj);
            }
            if (mObjectsToRemove.Count > 0)
            {
                List<T> removed = new List<T>(mObjectsToRemove);
                removed.Sort((a, b) => a.ObjectID.CompareTo(b.ObjectID));
                mObjectsToRemove.Clear();
                foreach (T obj in removed)
                {
                    if (mObjects.Remove(obj.ObjectID))
                        obj.Recycle();
                }
            }
        }

        /// <summary>Removes every object, through ObjectsToRemove in delayed mode.</summary>
        public void RemoveAll()
        {
            foreach (T obj in new List<T>(mObjectsToAdd))
                RemoveObjectByID(obj.ObjectID);
            foreach (int id in new List<int>(mObjects.Keys))
                RemoveObjectByID(id);
        }

        /// <summary>Recycles every object and starts the IDs again from 1.</summary>
        public void Reset()
        {
            foreach (T obj in mObjects.Values)
                obj.Recycle();
            foreach (T obj in mObjectsToAdd)
                obj.Recycle();
            mObjects.Clear();
            mObjectsToAdd.Clear();
            mObjectsToRemove.Clear();
            mLastID = 0;
        }

        public void Foreach(Action<T> action)
        {
            foreach (T obj in mObjects.Values)
                action(obj);
        }

        /// <summary>Calls the action on the objects of type U.</summary>
        public void Foreach<U>(Action<U> action) where U : T
        {
            foreach (T obj in mObjects.Values)
            {
                U u = obj as U;
                if (u != null)
                    action(u);
            }
        }

        /// <summary>Adds the objects of type U that pass the filter to result; true if any did.</summary>
        public bool Filter<U>(Predicate<U> filterFunc, List<U> result) where U : T
        {
            bool found = false;
            foreach (T obj in mObjects.Values)
            {
                U u = obj as U;
                if (u != null && filterFunc(u))
                {
                    result.Add(u);
                    found = true;
                }
            }
            return found;
        }

        /// <summary>The first object of type U, in ID order, that passes the filter.</summary>
        public U Find<U>(Predicate<U> filterFunc) where U : T
        {
            foreach (T obj in mObjects.Values)
            {
                U u = obj as U;
                if (u != null && filterFunc(u))
                    return u;
            }
            return null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return mObjects.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
