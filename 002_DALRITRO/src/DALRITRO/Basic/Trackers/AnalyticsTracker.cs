namespace DALRITRO.Basic.Trackers
{
    using System.Text;

    /// <summary>
    /// An analytics event: a category and key/value metadata. No analytics server exists here,
    /// so Send writes the event to the log.
    /// </summary>
    public class AnalyticsTracker
    {
        public enum TrackerCategory
        {
            Rookie,
            BattleStatet,
            BattleTick,
        }

        private readonly TrackerCategory mCategory;
        private readonly StringBuilder mMeta = new StringBuilder();

        private AnalyticsTracker(TrackerCategory category)
        {
            mCategory = category;
        }

        public static AnalyticsTracker Create(TrackerCategory category)
        {
            return new AnalyticsTracker(category);
        }

        public AnalyticsTracker AddMeta(string key, string value)
        {
            mMeta.Append(' ').Append(key).Append('=').Append(value);
            return this;
        }

        public void Send()
        {
            UT_Utility.TDebug.Log("AnalyticsTracker[{0}]{1}", mCategory, mMeta);
        }
    }
}
