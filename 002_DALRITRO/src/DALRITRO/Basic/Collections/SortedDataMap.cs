namespace DALRITRO.Basic.Collections
{
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Data by key, walked in key order so that every client sees the same order.
    /// </summary>
    public class SortedDataMap<K, V> : IEnumerable<KeyValuePair<K, V>>
    {
        private readonly SortedDictionary<K, V> mData = new SortedDictionary<K, V>();

        public int Count { get { return mData.Count; } }

        /// <summary>Adds the data, replacing any under the same key.</summary>
        public void AddData(K key, V data)
        {
            mData[key] = data;
        }

        /// <summary>The data under the key, or the default when there is none.</summary>
        public V GetDataByID(K key)
        {
            V data;
            mData.TryGetValue(key, out data);
            return data;
        }

        public void Reset()
        {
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
