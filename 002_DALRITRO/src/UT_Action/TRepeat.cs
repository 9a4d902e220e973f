/*
 * Runs a copy of one action a fixed number of times in a row, with a limit of the inner duration
 * times the count. When the inner copy ends during an update, LocateAction works out from the
 * elapsed time which round is current and how far into it, resets the inner action there, and
 * begins it again. Type and run-object queries, pause and resume are passed to the inner action.
 */
using UnityEngine;
using System;
using UT_Core;
using UT_Utility;

namespace UT_Action
{
    public class TRepeat : TAction
    {
        private TAction m_innerAction;
        private uint m_totalTimes;

        public TRepeat()
        {
        }

        /// <summary>
        /// Ends the inner action if active, then maps a run time onto one round: with duration 2
        /// and 3 rounds, 5 means 2 rounds done and resets the inner to 1; 7 is past all rounds, so
        /// one whole limit is taken off and the loop retries with 1.
        /// </summary>
        private void LocateAction(float runTime)
        {
            while (true)
            {
                uint curTimes = (uint)(runTime / m_innerAction.duration);
                bool isHalt = m_innerAction.isActive;

                if (isHalt == true)
                {
                    m_innerAction.OnEnd();
                }

                if (curTimes >= m_totalTimes)
                {
                    runTime -= m_limitTime;
                }
                else
                {
                    runTime -= curTimes * m_innerAction.duration;
                    m_innerAction.Reset(runTime, true);

                    break;
                }
            }
        }

        public static TRepeat Create(TAction action, uint times)
        {
            if (action == null)
            {
                return null;
            }

            if (times == 0)
            {
                return null;
            }

            TRepeat xRepeat = new TRepeat();
            // The repeat keeps its own copy, so the caller's action object is not the one it runs.
            xRepeat.m_innerAction = action.Clone();
            xRepeat.m_runTime = 0;
            xRepeat.m_totalTimes = times;
            xRepeat.OnCreate(action.duration * times);

            return xRepeat;
        }

        public override void RunWithTarget(Agent target)
        {
            base.RunWithTarget(target);

            m_innerAction.RunWithTarget(target);
            // Recomputed because the inner duration can grow once it has its target, as TJumpBy's
            // does from its callbacks.
            m_limitTime = m_innerAction.duration * m_totalTimes;
        }

        public override bool IsTarget<T>()
        {
            if (m_innerAction != null && m_innerAction.IsTarget<T>())
            {
                return true;
            }

            return base.IsTarget<T>();
        }

        public override Type GetRunType()
        {
            if (m_innerAction != null)
            {
                return m_innerAction.GetRunType();
            }

            return base.GetRunType();
        }

        public override T GetRunObject<T>()
        {
            if (m_innerAction != null)
            {
                return m_innerAction.GetRunObject<T>();
            }

            return base.GetRunObject<T>();
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_innerAction.OnBegin();
        }

        public override void OnUpdate(float deltaTime)
        {
            if (m_innerAction.isEnd)
            {
                // The repeat's elapsed time, not the inner's, picks the round, so time beyond the
                // inner's end carries into the next round.
                float runTime = passTime;
                LocateAction(runTime);

                if (m_innerAction.isActive == false)
                {
                    m_innerAction.OnBegin();
                }
            }

            m_innerAction.OnUpdate(deltaTime);
            base.OnUpdate(deltaTime);
        }

        public override void OnEnd()
        {
            base.OnEnd();
            m_innerAction.OnEnd();
        }

        public override void Pause()
        {
            base.Pause();
            m_innerAction.Pause();
        }

        public override void Resume()
        {
            base.Resume();
            m_innerAction.Resume();
        }

        public override void Reset(float runTime, bool isPause)
        {
            base.Reset(runTime, isPause);

            LocateAction(runTime);
        }

        public override TAction Reverse()
        {
            // An inner action that cannot be reversed gives null, which Create turns into a null
            // repeat.
            TAction action = Create(m_innerAction.Reverse(), m_totalTimes);
            if (action == null) return null;
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }

        public override TAction Clone()
        {
            TAction action = Create(m_innerAction.Clone(), m_totalTimes);
            action.Reset(m_runTime, m_isPause);
            action.CloneEvent(this);

            return action;
        }
    }
}
