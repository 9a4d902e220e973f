namespace SC.Network
{
    /// <summary>
    /// A counter of messages.
    /// </summary>
    public class MessageStatistic
    {
        public int Count { get; private set; }

        public void Add()
        {
            Count++;
        }
    }
}
