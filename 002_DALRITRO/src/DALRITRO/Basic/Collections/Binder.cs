namespace DALRITRO.Basic.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// Binds sources to targets; one way: a source finds its target.
    /// </summary>
    public class Binder<S, T>
    {
        public enum Mode
        {
            OneWay,
        }

        private readonly Mode mMode;
        private readonly Dictionary<S, T> mTargets = new Dictionary<S, T>();

        public Binder(Mode mode)
        {
            mMode = mode;
        }

        public int Count { get { return mTargets.Count; } }

        /// <summary>Binds the source to the target, replacing its earlier binding.</summary>
        public void Bind(S source, T target)
        {
            mTargets[source] = target;
        }

        /// <summary>The target bound to the source, or the default when it has none.</summary>
        public T GetTargetBySource(S source)
        {
            T target;
            mTargets.TryGetValue(source, out target);
            return target;
        }

        public void ClearBindings()
        {
            mTargets.Clear();
        }
    }
}
