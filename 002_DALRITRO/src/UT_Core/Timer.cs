/*
 * Runs repeating callbacks from a static table keyed by id, each timed by its own Stopwatch.
 * SetTimer adds an entry, KillTimer and KillAll stop and remove entries, and Update, which must be
 * called repeatedly, fires each timer whose interval has passed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UT_Core
{
    public sealed class Timer
    {
        private int m_id;
        private long m_escapeTime;
        private Action<int, float> m_timeCall;
        private long m_lastTime;
        private Stopwatch m_stopwatch;

        private static Dictionary<int, Timer> m_timers = new Dictionary<int, Timer>();
        public Timer() { }
        public static bool SetTimer(int id, long escapeTime, Action<int, float> call)
        {
            // Rejects a duplicate id or a null callback with false, so an id must be killed before
            // it can be reused.
            if (m_timers.ContainsKey(id) || call == null) return false;
            Timer timer = new Timer();
            timer.m_id = id;
            timer.m_escapeTime = escapeTime;
            timer.m_timeCall = call;
            timer.m_stopwatch = new Stopwatch();
            timer.m_stopwatch.Start();
            timer.m_lastTime = timer.m_stopwatch.ElapsedMilliseconds;
            m_timers.Add(id, timer);
            return true;
        }

        public static void KillTimer(int id)
        {
            Timer timer;
            if (m_timers.TryGetValue(id, out timer))
            {
                timer.m_stopwatch.Stop();
                timer.m_stopwatch = null;
                m_timers.Remove(id);
            }
        }

        public static void Update()
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Timer, "Timer.Update");
            Dictionary<int, Timer> tmpArray = m_timers;
            UT_Utility.Helper.RefreshMapValue(tmpArray, timer =>
            {
                // Timers whose stopwatch was cleared by a kill are skipped.
                if (timer.m_stopwatch != null)
                {
                    long escapeTime = timer.m_stopwatch.ElapsedMilliseconds - timer.m_lastTime;
                    // Fires only when strictly more than the interval has passed, so exactly 100
                    // ms of a 100 ms interval still waits.
                    if (escapeTime > timer.m_escapeTime)
                    {
                        // Elapsed time is cut to whole intervals only when two or more have
                        // passed: interval 100 with 250 elapsed gives 200, so 0.2 s is reported
                        // and 50 ms carry over; 150 elapsed is one interval, so the full 150 is
                        // reported and consumed.
                        long times = escapeTime / timer.m_escapeTime;
                        if (times > 1)
                            escapeTime = timer.m_escapeTime * times;
                        timer.m_lastTime += escapeTime;
                        timer.m_timeCall(timer.m_id, escapeTime * 0.001f);
                    }
                }
            });
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Timer, "Timer.Update");
        }

        public static void KillAll()
        {
            Dictionary<int, Timer> tmpArray = m_timers;
            UT_Utility.Helper.RefreshMapValue(tmpArray, timer =>
            {
                timer.m_stopwatch.Stop();
                timer.m_stopwatch = null;
            });
            m_timers.Clear();
        }
    }
}
