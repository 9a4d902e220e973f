/*
 * Collects callbacks, each with one or more argument arrays, and on Fire invokes every stored pair
 * with the given owner. With isPop set, Fire removes each pair after calling it, so those entries
 * fire once. Adding, removing and clearing return the instance so calls can be chained.
 */
using System.Collections.Generic;
using UT_Utility;

namespace UT_Core
{
    public class TEvent<T>
    {
        public delegate void Call(T owner, params object[] args);
        private Dictionary<Call, List<object[]>> m_events = new Dictionary<Call, List<object[]>>();

        /// <summary>
        /// With isUnique, a callback that is already present keeps its existing arguments and the
        /// new ones are dropped.
        /// </summary>
        public TEvent<T> AddEvent(Call call, bool isUnique, params object[] args)
        {
            if (m_events.ContainsKey(call))
            {
                if (isUnique)
                { }
                else
                    m_events[call].Add(args);
            }
            else
            {
                var list = new List<object[]>();
                list.Add(args);

                m_events.Add(call, list);
            }

            return this;
        }

        /// <summary>
        /// Argument arrays are matched by reference, so only the same array instance that was added
        /// is removed; a callback left with no arrays is dropped.
        /// </summary>
        public TEvent<T> RemoveEvent(Call call, params object[] args)
        {
            if (m_events.ContainsKey(call))
            {
                m_events[call].Remove(args);
                if (m_events[call].Count == 0)
                    m_events.Remove(call);
            }

            return this;
        }

        public TEvent<T> ClearEvent()
        {
            m_events.Clear();

            return this;
        }

        public void Fire(T owner, bool isPop = false)
        {
            Helper.RefreshMapKey(m_events, (call) =>
            {
                var argsList = m_events[call];
                // With isPop the loop always reads index 0, because each call removes that entry;
                // without it, vign walks the list until the end.
                for (int vign = 0; argsList.Count > 0;)
                {
                    var args = argsList[vign];
                    call(owner, args);

                    if (isPop)
                    {
                        argsList.Remove(args);
                        if (argsList.Count == 0)
                        {
                            m_events.Remove(call);
                            break;
                        }
                    }
                    else
                    {
                        if ((++vign) >= argsList.Count)
                            break;
                    }
                }
            });
        }

        public void Clone(TEvent<T> target)
        {
            foreach (var call in target.m_events.Keys)
            {
                var list = target.m_events[call];
                foreach (var args in list)
                {
                    AddEvent(call, false, args);
                }
            }
        }
    }
}
