/*
 * Builds a tracking record as a category plus a '|'-joined path of segments and logs it on Send.
 * Create starts a record, and AppendSegment returns the same tracker so calls can chain. For
 * example, Create(Battle).AppendSegment(SEGMENT_BATTLE_PVP_STATE).AppendSegment("win").Send() logs
 * "GMTracker[Battle] battle.pvp.state|win".
 */
namespace DALRITRO.Basic.Trackers
{
    using System.Text;

    /// <summary>
    /// A GM tracking record: a category and a path of segments. No tracking server exists here,
    /// so Send writes the record to the log.
    /// </summary>
    public class GMTracker
    {
        public enum CategoryType
        {
            Tutorial,
            Battle,
            Session,
        }

        public const string SEGMENT_TUTORIAL_STAGE = "tutorial.stage";
        public const string SEGMENT_BATTLE_PVP_STATE = "battle.pvp.state";
        public const string SEGMENT_BATTLE_PVP_GAMEPLAY_TICK = "battle.pvp.gameplay.tick";
        public const string SEGMENT_BATTLE_PVP_REPLAY = "battle.pvp.replay";
        public const string SEGMENT_BATTLE_PVP_INPUT_CLICK = "battle.pvp.input.click";

        private readonly CategoryType mCategory;
        private readonly StringBuilder mSegments = new StringBuilder();

        private GMTracker(CategoryType category)
        {
            mCategory = category;
        }

        public static GMTracker Create(CategoryType category)
        {
            return new GMTracker(category);
        }

        public GMTracker AppendSegment(string segment)
        {
            // No separator goes before the first segment.
            if (mSegments.Length > 0)
                mSegments.Append('|');
            mSegments.Append(segment);
            return this;
        }

        public void Send()
        {
            // The segments are not cleared, so a second Send logs the same record again, plus any
            // segments added since.
            UT_Utility.TDebug.Log("GMTracker[{0}] {1}", mCategory, mSegments);
        }
    }
}
