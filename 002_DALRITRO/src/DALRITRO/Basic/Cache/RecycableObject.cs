namespace DALRITRO.Basic.Cache
{
    /// <summary>
    /// An object an ObjectCache hands out and takes back. The cache calls Reset once each time it
    /// hands the object out; Recycle gives it back and is harmless when repeated.
    /// </summary>
    public abstract class RecycableObject
    {
        private ObjectCache mCache;
        private int mGeneration;
        private bool mRecycled;

        /// <summary>Brings the object to its fresh state; called by the cache on hand-out.</summary>
        public virtual void Reset()
        {
        }

        /// <summary>Returns the object to the cache it came from; objects made with new are left alone.</summary>
        public virtual void Recycle()
        {
            if (mCache == null || mRecycled)
                return;
            mRecycled = true;
            mCache.Return(this, mGeneration);
        }

        /// <summary>The cache that handed this object out, or null.</summary>
        public ObjectCache GetCache()
        {
            return mCache;
        }

        internal void Attach(ObjectCache cache, int generation)
        {
            mCache = cache;
            mGeneration = generation;
            mRecycled = false;
        }
    }
}
