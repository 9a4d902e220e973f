using System;

namespace Assets.Target.App.Game.Utils
{
    /// <summary>
    /// The server's times are Unix timestamps in seconds, and all comparisons are in UTC.
    /// </summary>
    public static class TimeHelper
    {
        private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The UTC time of a timestamp in seconds since 1970.
        /// </summary>
        public static DateTime Timestamp2DateTime(long timestamp)
        {
            return UNIX_EPOCH.AddSeconds(timestamp);
        }

        /// <summary>
        /// The time left until the given UTC time; negative once it has passed.
        /// </summary>
        public static TimeSpan ReduceUtcNow(DateTime time)
        {
            return time - DateTime.UtcNow;
        }
    }
}
