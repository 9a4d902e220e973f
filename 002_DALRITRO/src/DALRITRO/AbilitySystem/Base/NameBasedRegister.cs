using System.Collections.Generic;

namespace DALRITRO.AbilitySystem.Base
{
    /// <summary>
    /// Entries by name, kept in the order they were first registered. Registering a name again
    /// replaces the entry in its place.
    /// </summary>
    public class NameBasedRegister<T> where T : class, INamedEntry
    {
        private Dictionary<string, T> mEntries = new Dictionary<string, T>();
        private List<T> mValues = new List<T>();

        public IEnumerable<T> Values
        {
            get { return mValues; }
        }

        public void Register(T entry)
        {
            T old;
            if (mEntries.TryGetValue(entry.Name, out old))
            {
                mValues[mValues.IndexOf(old)] = entry;
            }
            else
            {
                mValues.Add(entry);
            }
            mEntries[entry.Name] = entry;
        }

        /// <summary>
        /// Null for an unknown or null name.
        /// </summary>
        public T FindByName(string name)
        {
            T entry = null;
            if (name != null)
            {
                mEntries.TryGetValue(name, out entry);
            }
            return entry;
        }
    }
}
