namespace DALRITRO.Basic.Cache
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The pool of one type inside an ObjectCache.
    /// </summary>
    public class ObjectCacheSection
    {
        private readonly Stack<RecycableObject> mRecycled = new Stack<RecycableObject>();

        internal ObjectCacheSection(Type type)
        {
            CachedObjectType = type;
        }

        public Type CachedObjectType { get; private set; }

        /// <summary>Objects waiting in the pool.</summary>
        public int RecycledCount { get { return mRecycled.Count; } }

        /// <summary>Objects handed out and not given back.</summary>
        public int RunningCount { get; private set; }

        internal RecycableObject Take()
        {
            RunningCount++;
            return mRecycled.Count > 0 ? mRecycled.Pop() : (RecycableObject)Activator.CreateInstance(CachedObjectType);
        }

        internal void Put(RecycableObject obj)
        {
            RunningCount--;
            mRecycled.Push(obj);
        }
    }
}
