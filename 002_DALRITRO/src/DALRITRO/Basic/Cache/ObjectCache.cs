namespace DALRITRO.Basic.Cache
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Pools recycable objects by type. An object handed out is reset exactly once; it comes back
    /// through its own Recycle.
    /// </summary>
    public class ObjectCache
    {
        private readonly Dictionary<Type, ObjectCacheSection> mSections = new Dictionary<Type, ObjectCacheSection>();
        private readonly List<ObjectCacheSection> mOrder = new List<ObjectCacheSection>();
        // bumped by Clear, so objects handed out before it are not taken back
        private int mGeneration;

        public T CreateOrReuse<T>() where T : RecycableObject, new()
        {
            return (T)CreateOrReuse(typeof(T));
        }

        public object CreateOrReuse(Type type)
        {
            RecycableObject obj = GetSection(type).Take();
            obj.Attach(this, mGeneration);
            obj.Reset();
            return obj;
        }

        /// <summary>Drops every pooled object and forgets the ones still handed out.</summary>
        public void Clear()
        {
            mSections.Clear();
            mOrder.Clear();
            mGeneration++;
        }

        public void Foreach(Action<ObjectCacheSection> action)
        {
            foreach (ObjectCacheSection section in mOrder)
                action(section);
        }

        internal void Return(RecycableObject obj, int generation)
        {
            if (generation == mGeneration)
                GetSection(obj.GetType()).Put(obj);
        }

        private ObjectCacheSection GetSection(Type type)
        {
            ObjectCacheSection section;
            if (!mSections.TryGetValue(type, out section))
            {
                section = new ObjectCacheSection(type);
                mSections.Add(type, section);
                mOrder.Add(section);
            }
            return section;
        }
    }
}
