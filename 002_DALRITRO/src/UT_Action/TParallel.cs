/*
 * Runs a group of child actions on one target at the same time, with the group's limit grown to
 * the longest child duration. Begin, update, end, pause and resume are passed to the children; a
 * child that finishes early is ended on the next update while the rest go on. With the forward
 * flag the target turns toward the frame's net movement. Reset can fast-forward through whole runs
 * of the group before placing each child, and children can be appended while running or removed.
 */
using UnityEngine;
using System.Collections.Generic;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TParallel : TAction
    {
        protected bool m_isForward = true;
        /// <summary>
        /// Children in the order added; Lookup returns an array copy, so callers cannot change the
        /// list through it.
        /// </summary>
        private List<TAction> m_actionList = new List<TAction>();

        public TParallel()
        {
        }

        public TAction[] Lookup
        {
            get
            {
                return m_actionList.ToArray();
            }
        }

        /// <summary>
        /// Each pass over a run time of at least the limit begins, if needed, and ends every child
        /// and subtracts one limit; limit 3 and run time 7 leave 1 after two passes. A limit of 0
        /// stops the loop at once.
        /// </summary>
        private float TrimAction(float runTime)
        {
            while (runTime >= m_limitTime && m_limitTime > 0)
            {
                foreach (TAction action in m_actionList)
                {
                    if (action.isActive == false)
                    {
                        action.OnBegin();
                    }

                    action.OnEnd();
                }

                runTime -= m_limitTime;
                TDebug.LogWarning("完整执行当前并列行为");
            }

            return runTime;
        }

        public static TParallel Create(bool isForward, params TAction[] actionList)
        {
            TParallel xParallel = new TParallel();

            foreach (TAction action in actionList)
            {
                // Null children are dropped, so a group may end up empty with a limit of 0.
                if (action != null)
                {
                    xParallel.m_actionList.Add(action);
                }
            }

            xParallel.m_isForward = isForward;
            // The limit starts at 0 and is raised to the longest child duration in RunWithTarget
            // and again at begin.
            xParallel.OnCreate(0);

            return xParallel;
        }

        public override void RunWithTarget(Agent target)
        {
            base.RunWithTarget(target);

            foreach (TAction action in m_actionList)
            {
                action.RunWithTarget(target);

                // A child's duration can change in its own RunWithTarget, so the max is taken
                // after each call.
                if (m_limitTime < action.duration)
                {
                    m_limitTime = action.duration;
                }
            }
        }

        public override bool IsTarget<T>()
        {
            foreach (TAction action in m_actionList)
            {
                // Only unfinished children are asked, and the first match in list order wins.
                if (!action.isEnd && action.IsTarget<T>())
                {
                    return true;
                }
            }

            return base.IsTarget<T>();
        }

        public override T GetRunObject<T>()
        {
            foreach (TAction action in m_actionList)
            {
                if (!action.isEnd && action.IsTarget<T>())
                {
                    return action.GetRunObject<T>();
                }
            }

            return base.GetRunObject<T>();
        }

        public override void OnBegin()
        {
            base.OnBegin();

            foreach (TAction action in m_actionList)
            {
                if (action.isActive == false)
                {
                    action.OnBegin();
                }

                if (m_limitTime < action.duration)
                {
                    m_limitTime = action.duration;
                }
            }
        }

        public override void OnUpdate(float deltaTime)
        {
            // Position before any child moves; comparing it after the children run gives the
            // direction of their combined movement.
            Vector3 vNow = m_Target.gameObject.transform.position;

            foreach (TAction action in m_actionList)
            {
                if (action.isEnd == true)
                {
                    // A finished child that is still active is ended here once, then skipped on
                    // later frames.
                    if (action.isActive == true)
                    {
                        action.OnEnd();
                    }

                    continue;
                }

                action.OnUpdate(deltaTime);
            }

            if (m_isForward)
            {
                m_Target.ForwardFrom(vNow);
            }

            base.OnUpdate(deltaTime);
        }

        public override void OnEnd()
        {
            base.OnEnd();

            // Taken before the children's OnEnd, so the facing also follows their final placement.
            Vector3 vNow = m_Target.gameObject.transform.position;

            foreach (TAction action in m_actionList)
            {
                if (action.isActive == true)
                {
                    action.OnEnd();
                }
            }

            if (m_isForward)
            {
                m_Target.ForwardFrom(vNow);
            }
        }

        public override void Pause()
        {
            base.Pause();

            foreach (TAction action in m_actionList)
            {
                action.Pause();
            }
        }

        public override void Resume()
        {
            base.Resume();

            foreach (TAction action in m_actionList)
            {
                action.Resume();
            }
        }

        public override void Reset(float runTime, bool isPause)
        {
            base.Reset(runTime, isPause);

            runTime = TrimAction(runTime);

            foreach (TAction action in m_actionList)
            {
                // Each child is placed at the run time or at its own end, whichever is earlier, so
                // shorter children are reset as finished.
                action.Reset(Mathf.Min(runTime, action.duration), isPause);
            }
        }

        public override TAction Reverse()
        {
            return null;
        }

        public override TAction Clone()
        {
            // Each child is cloned, so the clone and this group do not share child objects.
            TAction[] children = new TAction[m_actionList.Count];
            for (int i = 0; i < children.Length; i++)
            {
                children[i] = m_actionList[i].Clone();
            }
            TAction action = Create(m_isForward, children);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public void Append(TAction action)
        {
            if (m_isActive == true)
            {
                action.RunWithTarget(m_Target);
                action.OnBegin();
                // A child started mid-run extends the group only by how much it outlasts the
                // remaining time; 2 seconds left and a 5-second child add 3.
                m_limitTime += Mathf.Max(action.duration - restTime, 0);
            }

            m_actionList.Add(action);
        }

        public override bool RemoveInChild(TAction child)
        {
            bool isHas = false;

            foreach (TAction action in m_actionList)
            {
                if (action == child)
                {
                    // The loop breaks right after removing, because changing the list during
                    // foreach would make the enumerator throw.
                    m_actionList.Remove(child);

                    isHas = true;
                    break;
                }
            }

            if (isHas == true)
            {
                // With the child gone, the limit is rebuilt from the others; an emptied group gets
                // 0.
                m_limitTime = 0;

                foreach (TAction action in m_actionList)
                {
                    if (m_limitTime < action.duration)
                    {
                        m_limitTime = action.duration;
                    }
                }
            }

            return isHas;
        }
    }
}
