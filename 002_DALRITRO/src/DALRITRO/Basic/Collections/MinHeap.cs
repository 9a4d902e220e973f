/*
 * Keeps the items in one list laid out as a binary heap, with the children of index i at 2i+1 and
 * 2i+2. Insert and RemoveRoot each walk a single branch between the root and a leaf.
 */
namespace DALRITRO.Basic.Collections
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A binary heap whose root is the smallest item.
    /// </summary>
    public class MinHeap<T> where T : IComparable<T>
    {
        private readonly List<T> mItems = new List<T>();

        public int Count { get { return mItems.Count; } }

        public void Insert(T item)
        {
            mItems.Add(item);
            int i = mItems.Count - 1;
            while (i > 0)
            {
                int parent = (i - 1) / 2;
                // The new item moves up only while it is strictly smaller than its parent. For i =
                // 5 the parent is (5-1)/2 = 2, and an equal parent stops the walk.
                if (mItems[i].CompareTo(mItems[parent]) >= 0)
                    break;
                Swap(i, parent);
                i = parent;
            }
        }

        /// <summary>Takes the smallest item out.</summary>
        public T RemoveRoot()
        {
            // An empty heap has no index 0, so callers must check Count first. With one item, last
            // is 0, so the root is copied onto itself and then removed.
            T root = mItems[0];
            int last = mItems.Count - 1;
            mItems[0] = mItems[last];
            mItems.RemoveAt(last);
            int i = 0;
            while (true)
            {
                int left = 2 * i + 1;
                int right = left + 1;
                int smallest = i;
                if (left < mItems.Count && mItems[left].CompareTo(mItems[smallest]) < 0)
                    smallest = left;
                if (right < mItems.Count && mItems[right].CompareTo(mItems[smallest]) < 0)
                    smallest = right;
                if (smallest == i)
                    break;
                Swap(i, smallest);
                i = smallest;
            }
            return root;
        }

        private void Swap(int a, int b)
        {
            T t = mItems[a];
            mItems[a] = mItems[b];
            mItems[b] = t;
        }
    }
}
