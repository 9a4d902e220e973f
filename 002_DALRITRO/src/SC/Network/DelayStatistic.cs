namespace SC.Network
{
    /// <summary>
    /// Round-trip times to the battle server in milliseconds: the last one, the smallest, the
    /// largest and the average over Count measurements. All are 0 before the first.
    /// </summary>
    public class DelayStatistic
    {
        private long mTotal;

        public int Count { get; private set; }
        public int Current { get; private set; }
        public int Min { get; private set; }
        public int Max { get; private set; }
        public int Avg { get { return Count == 0 ? 0 : (int)(mTotal / Count); } }

        public void Add(int delay)
        {
            Min = Count == 0 || delay < Min ? delay : Min;
            Max = Count == 0 || delay > Max ? delay : Max;
            Current = delay;
            mTotal += delay;
            Count++;
        }
    }
}
