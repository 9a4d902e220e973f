/*
 * Measures a limited span of real time that can be paused and resumed, using
 * Time.realtimeSinceStartup so time scale has no effect. Elapsed time is m_runTime, the time
 * banked before the last resume, plus the live stretch since m_startTime while running. Start sets
 * the length and banked time, Pause adds the live stretch to the bank, Resume restarts the live
 * stretch, and the properties derive rest time, progress and the end state from these fields. A
 * negative length means no limit.
 */
using UnityEngine;

namespace UT_Core
{
    /// <summary>
    /// 有限时长
    /// </summary>
    public class FiniteTime
    {
        /// <summary>
        /// 时间长度
        /// </summary>
        protected float m_limitTime;
        /// <summary>
        /// 开始时间
        /// </summary>
        protected float m_startTime;
        /// <summary>
        /// 运行时间
        /// </summary>
        protected float m_runTime;
        /// <summary>
        /// 是否在运行
        /// </summary>
        protected bool m_isRunning;
        /// <summary>
        /// 是否暂停中
        /// </summary>
        protected bool m_isPause = true;
        /// <summary>
        /// 已经流逝的时间
        /// </summary>
        public float passTime
        {
            // Example: Start(10, 2, false) at real time 100; at 105 this gives min(10, 105 - 100 +
            // 2) = 7.
            get { return Mathf.Min(m_limitTime, Time.realtimeSinceStartup - m_startTime + m_runTime); }
        }
        /// <summary>
        /// 剩余时间
        /// </summary>
        public float restTime
        {
            get
            {
                // A negative length is the unlimited case, reported as -1.
                if (m_limitTime < 0)
                {
                    return -1;
                }
                else if (m_isPause)
                {
                    // While paused the live stretch is not counted, so only banked time is used;
                    // if paused at 105 in the example, rest is 10 - 7 = 3.
                    return m_limitTime - m_runTime;
                }
                else
                {
                    return m_limitTime - passTime;
                }
            }
        }
        /// <summary>
        /// 是否结束
        /// </summary>
        public bool isEnd
        {
            get
            {
                if (m_limitTime < 0)
                {
                    return false;
                }
                else if (!m_isRunning || m_limitTime == 0)
                {
                    return true;
                }
                else if (m_isPause)
                {
                    return m_runTime >= m_limitTime;
                }
                else
                {
                    return progress >= 1;
                }
            }
        }
        /// <summary>
        /// 是否暂停
        /// </summary>
        public bool isPause
        {
            get { return m_isPause; }
        }
        /// <summary>
        /// 是否在运行
        /// </summary>
        public bool isRunning
        {
            get { return m_isRunning; }
        }
        /// <summary>
        /// 间隔时间
        /// </summary>
        public float duration
        {
            get { return m_limitTime; }
        }
        /// <summary>
        /// 进度
        /// </summary>
        public float progress
        {
            get
            {
                if (m_limitTime <= 0)
                {
                    return 0;
                }
                else
                {
                    // In the example above this is 1 - 3 / 10 = 0.7.
                    return Mathf.Min(1f - restTime / m_limitTime, 1f);
                }
            }
        }

        #region IYieldCommand
        /// <summary>
        /// 开始
        /// </summary>
        /// <param name="limitTime">间隔时间</param>
        /// <param name="runTime">开始时间</param>
        /// <param name="isPause">是否暂停</param>
        public virtual void Start(float limitTime, float runTime, bool isPause)
        {
            m_limitTime = limitTime;
            // Banked time is capped at the length, so a start at or past the end begins already
            // finished.
            m_runTime = Mathf.Min(limitTime, runTime);
            m_isPause = isPause;
            m_isRunning = true;
            // When starting paused the clock is not read; Resume sets m_startTime before any live
            // stretch is counted.
            m_startTime = m_isPause ? 0 : Time.realtimeSinceStartup;
        }
        /// <summary>
        /// 暂停
        /// </summary>
        public virtual void Pause()
        {
            if (!m_isPause)
            {
                m_isPause = true;
                // Clamped so repeated pause and resume cycles never bank more than the full
                // length.
                m_runTime = Mathf.Min(m_limitTime, m_runTime + Time.realtimeSinceStartup - m_startTime);
            }
        }
        /// <summary>
        /// 继续
        /// </summary>
        public virtual void Resume()
        {
            if (m_isPause)
            {
                m_isPause = false;
                m_startTime = Time.realtimeSinceStartup;
            }
        }
        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="runTime">开始时间</param>
        /// <param name="isPause">是否暂停</param>
        public virtual void Reset(float runTime, bool isPause)
        {
            // Reuses the current length, so after Stop, which zeroes it, this starts a zero-length
            // timer that reports finished at once.
            Start(m_limitTime, runTime, isPause);
        }
        /// <summary>
        /// 终止
        /// </summary>
        public virtual void Stop()
        {
            m_isRunning = false;
            m_limitTime = 0;
        }
        #endregion
    }
}
