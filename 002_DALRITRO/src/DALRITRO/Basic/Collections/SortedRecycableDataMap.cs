/*
 * Wraps a SortedDictionary so that enumeration follows key order, and recycles each value as it
 * leaves the map. A caller must not go on using a value after removing, replacing or clearing it.
 */
namespace DALRITRO.Basic.Collections
{
    using System.Collections;
    using System.Collections.Generic;
    using DALRITRO.Basic.Cache;

    /// <summary>
    /// Recycable data by key, in key order. The map owns its values: a value removed, replaced or
    /// cleared is recycled.
    /// </summary>
    public class SortedRecycableDataMap<K, V> : IEnumerable<KeyValuePair<K, V>> where V : RecycableObject
    {
        private readonly SortedDictionary<K, V> mData = new SortedDictionary<K, V>();

        public int Count { get { return mData.Count; } }

        public bool ContainsKey(K key)
        {
            return mData.ContainsKey(key);
        }

        public void AddData(K key, V data)
        {
            V old;
            // Adding the same instance again under its key skips Recycle, which would otherwise
            // hand back a value the map still stores.
            if (mData.TryGetValue(key, out old) && old != data)
                old.Recycle();
            mData[key] = data;
        }

        public V GetDataByID(K key)
        {
            V data;
            mData.TryGetValue(key, out data);
            return data;
        }

        public bool Remove(K key)
        {
            V data;
            if (!mData.TryGetValue(key, out data))
                return false;
            // The entry is taken out before Recycle, so the map never holds a value that has
            // already gone back to its cache.
            mData.Remove(key);
            data.Recycle();
            return true;
        }

        public void Clear()
        {
            foreach (V data in mData.Values)
                data.Recycle();
            mData.Clear();
        }

        public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
        {
            return mData.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
