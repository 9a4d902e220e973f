// Stands in for behaviac's comparer registry: the exported metadata registers a comparer for
// each enum that trees pass around (the CompareValue_* classes beside the exported trees).
using System;
using System.Collections.Generic;

namespace behaviac
{
    /// <summary>
    /// Orders two values of T: below zero, zero or above zero.
    /// </summary>
    public interface ICompareValue<T>
    {
        int Compare(T lhs, T rhs);
    }

    public static class ComparerRegister
    {
        private static readonly Dictionary<Type, object> ms_comparers = new Dictionary<Type, object>();

        public static void RegisterType<T, TCompare>() where TCompare : ICompareValue<T>, new()
        {
            ms_comparers[typeof(T)] = new TCompare();
        }

        /// <summary>
        /// Compares with the registered comparer of T, else T's default order.
        /// </summary>
        public static int Compare<T>(T lhs, T rhs)
        {
            object comparer;
            if (ms_comparers.TryGetValue(typeof(T), out comparer))
            {
                return ((ICompareValue<T>)comparer).Compare(lhs, rhs);
            }
            return Comparer<T>.Default.Compare(lhs, rhs);
        }
    }
}
