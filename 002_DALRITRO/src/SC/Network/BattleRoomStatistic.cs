/*
 * Keeps counters for the battle room link. BattleRoomAgent calls CountSend after each request it
 * sends and CountRecieve before dispatching each received message, and feeds ping lag into
 * DelayStatistic. Each count goes both to a running total and to a per-name counter.
 */
using System.Collections.Generic;

namespace SC.Network
{
    /// <summary>
    /// Traffic of the battle room link: delay, messages sent and received in total and by name.
    /// </summary>
    public class BattleRoomStatistic
    {
        public DelayStatistic DelayStatistic { get; private set; }
        public MessageStatistic SendStatistic { get; private set; }
        public MessageStatistic RecieveStatistic { get; private set; }
        public Dictionary<string, MessageStatistic> SendMessageDetails { get; private set; }
        public Dictionary<string, MessageStatistic> RecieveMessageDetails { get; private set; }

        public BattleRoomStatistic()
        {
            DelayStatistic = new DelayStatistic();
            SendStatistic = new MessageStatistic();
            RecieveStatistic = new MessageStatistic();
            SendMessageDetails = new Dictionary<string, MessageStatistic>();
            RecieveMessageDetails = new Dictionary<string, MessageStatistic>();
        }

        /// <summary>
        /// Clears the per-name counts; the totals and the delay stay.
        /// </summary>
        public void ResetMessageDetail()
        {
            // Clearing drops the per-name counter objects themselves, so a counter a caller
            // fetched earlier stops being updated; the next count of that name gets a new one.
            SendMessageDetails.Clear();
            RecieveMessageDetails.Clear();
        }

        public void CountSend(string name)
        {
            SendStatistic.Add();
            Detail(SendMessageDetails, name).Add();
        }

        public void CountRecieve(string name)
        {
            RecieveStatistic.Add();
            Detail(RecieveMessageDetails, name).Add();
        }

        /// <summary>
        /// Returns the name's counter, adding a new one on first sight. Keys match exactly, so
        /// names differing only in case get separate counters.
        /// </summary>
        private static MessageStatistic Detail(Dictionary<string, MessageStatistic> details, string name)
        {
            MessageStatistic stat;
            if (!details.TryGetValue(name, out stat))
            {
                stat = new MessageStatistic();
                details.Add(name, stat);
            }
            return stat;
        }
    }
}
