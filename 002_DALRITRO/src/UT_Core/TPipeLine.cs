/*
 * Runs actions in two ways: a sequential queue where one action runs at a time, and a parallel
 * list where every action updates each frame. Post appends to the queue, Send puts an action at
 * its front, and Run adds to the parallel list. Update, called each frame, ends the running action
 * once it reports isEnd, takes the next one from the queue and begins it, and steps the parallel
 * actions, ending and removing those that are done. CancelAction searches the queue, the parallel
 * list and the running action, including their children.
 */
using System.Collections.Generic;
using UT_Utility;

namespace UT_Core
{
    public class TPipeLine
    {
        private TAction m_RunAction;
        private LinkedList<TAction> m_ActionLink = new LinkedList<TAction>();
        private List<TAction> m_ActionList = new List<TAction>();

        public bool isComplete
        {
            get;
            private set;
        }

        /// <summary>
        /// Resume is called only when the queue is empty, even if an action is running; the queue
        /// count alone decides. An action already queued is refused.
        /// </summary>
        public bool Post(TAction action)
        {
            if (action != null && !m_ActionLink.Contains(action))
            {
                if (m_ActionLink.Count == 0)
                    action.Resume();

                m_ActionLink.AddLast(action);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike Post, the action is not resumed.
        /// </summary>
        public bool Send(TAction action)
        {
            if (action != null && !m_ActionLink.Contains(action))
            {
                m_ActionLink.AddFirst(action);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adding an action that is already in the list returns false.
        /// </summary>
        public bool Run(TAction action)
        {
            if (!m_ActionList.Contains(action))
            {
                m_ActionList.Add(action);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Drops the running action without stopping it or calling OnEnd, and leaves the parallel
        /// list untouched.
        /// </summary>
        public bool Clear()
        {
            m_RunAction = null;
            m_ActionLink.Clear();
            return true;
        }

        public void Stop()
        {
            if (m_RunAction != null)
            {
                m_RunAction.Stop();
            }
        }

        /// <summary>
        /// Queued matches are only unlinked, not stopped, while parallel and running matches are
        /// stopped; at each entry its children are checked before the entry itself.
        /// </summary>
        public bool CancelAction(TAction action)
        {
            if (action == null)
                return false;

            foreach (var value in m_ActionLink)
            {
                if (value.RemoveInChild(action))
                    return true;

                if (action == value)
                {
                    m_ActionLink.Remove(action);
                    return true;
                }
            }

            foreach (var value in m_ActionList)
            {
                if (value.RemoveInChild(action))
                {
                    action.Stop();
                    return true;
                }

                if (action == value)
                {
                    value.Stop();
                    m_ActionList.Remove(value);
                    return true;
                }
            }

            // A match inside the running action's children is stopped; when action is the running
            // action itself, the running action is stopped and cleared.
            if (m_RunAction != null)
            {
                if (m_RunAction.RemoveInChild(action))
                {
                    action.Stop();
                    return true;
                }
                else if (m_RunAction == action)
                {
                    m_RunAction.Stop();
                    m_RunAction = null;
                    return true;
                }
            }

            return false;
        }

        public void Update(float deltaTime)
        {
            var bEnd = m_RunAction != null && m_RunAction.isEnd;
            var isNext = false;
            if (m_RunAction == null || bEnd)
            {
                if(m_RunAction!=null)
                {
                    m_RunAction.OnEnd();
                }

                // Example: with A running and B queued, on the frame A ends, A.OnEnd runs, B
                // becomes current and B.OnBegin runs; because isNext is set, B gets its first
                // OnUpdate on the next frame. Complete runs only on the last action, once the
                // queue is empty.
                if (m_ActionLink.Count > 0)
                {
                    m_RunAction = m_ActionLink.First.Value;
                    m_ActionLink.RemoveFirst();
                    bEnd = m_RunAction.isEnd;
                }
                else
                {
                    if (m_RunAction != null)
                    {
                        m_RunAction.Complete();
                        m_RunAction = null;
                    }

                    bEnd = true;
                }

                if (m_RunAction != null)
                {
                    m_RunAction.OnBegin();
                    isNext = true;
                }
            }

            // m_RunAction is non-null here whenever bEnd and isNext are both false.
            if (!bEnd && !isNext && !m_RunAction.isPause)
                m_RunAction.OnUpdate(deltaTime);

            var total = m_ActionList.Count;
            for (int vign = 0; vign < total; vign++)
            {
                var action = m_ActionList[vign];
                // A parallel action is begun the first time it is seen inactive, and is ended and
                // removed in that same frame if it already reports isEnd.
                if (!action.isActive)
                    action.OnBegin();

                if (action.isEnd)
                {
                    action.OnEnd();
                    m_ActionList.Remove(action);

                    // Stepping back both the index and the total keeps the next element, which has
                    // shifted into this slot, from being skipped.
                    --vign;
                    --total;
                    continue;
                }
                action.OnUpdate(deltaTime);
            }

        }
    }
}
