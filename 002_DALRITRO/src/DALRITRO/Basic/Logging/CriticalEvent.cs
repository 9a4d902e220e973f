/*
 * Logs the begin and end of named game steps and the milliseconds between them, measured on one
 * stopwatch started with the class. Begin records the start time under a key, End takes it back
 * out and logs the duration, and Trace logs a one-off message. All three go through Write to the
 * debug log.
 */
namespace DALRITRO.Basic.Logging
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Traces the critical steps of the game (module loads, preloads, battle states) to the log,
    /// pairing each Begin with its End to tell how long the step took.
    /// </summary>
    public static class CriticalEvent
    {
        private static readonly Dictionary<string, long> mOpenEvents = new Dictionary<string, long>();
        private static readonly Stopwatch mClock = Stopwatch.StartNew();

        public static void Begin(CriticalEventType type, string name)
        {
            lock (mOpenEvents)
            {
                // A second Begin for the same type and name replaces the earlier start, so End
                // times from the latest one.
                mOpenEvents[Key(type, name)] = mClock.ElapsedMilliseconds;
            }
            Write(string.Format("[{0}] begin {1}", type, name));
        }

        public static void End(CriticalEventType type, string name)
        {
            long start;
            bool opened;
            string key = Key(type, name);
            lock (mOpenEvents)
            {
                opened = mOpenEvents.TryGetValue(key, out start);
                // Removing the key means a second End for the same step logs as never begun.
                mOpenEvents.Remove(key);
            }
            if (opened)
                Write(string.Format("[{0}] end {1} ({2} ms)", type, name, mClock.ElapsedMilliseconds - start));
            else
                Write(string.Format("[{0}] end {1} (never begun)", type, name));
        }

        public static void Trace(CriticalEventType type, string message)
        {
            Write(string.Format("[{0}] {1}", type, message));
        }

        private static string Key(CriticalEventType type, string name)
        {
            // The type's number prefixes the name, so Preload and "ui" give "1:ui", and one name
            // under two types stays two separate events.
            return (int)type + ":" + name;
        }

        private static void Write(string text)
        {
            UT_Utility.TDebug.Log("CriticalEvent{0}", text);
        }
    }
}
