namespace DALRITRO.Basic.Logging
{
    using System.Collections.Generic;
    using System.Diagnostics;

    /// <summary>
    /// Times named samples by category. Samples nest; a sample that runs longer than
    /// SlowSampleMs, or an EndSample without its BeginSample, is written to the log.
    /// </summary>
    public class SmartProfiler
    {
        public enum Category
        {
            Update,
            Module,
            Timer,
            Sync,
            Battle,
            AbilitySystem,
            AIPlayer,
        }

        private struct Sample
        {
            public Category Category;
            public string Name;
            public long Start;
        }

        private const long SlowSampleMs = 100;

        private static readonly SmartProfiler mInstance = new SmartProfiler();

        public static SmartProfiler Instance
        {
            get { return mInstance; }
        }

        private readonly Stack<Sample> mSamples = new Stack<Sample>();
        private readonly Stopwatch mClock = Stopwatch.StartNew();

        public void BeginSample(Category category, string name)
        {
            mSamples.Push(new Sample { Category = category, Name = name, Start = mClock.ElapsedMilliseconds });
        }

        public void EndSample(Category category, string name)
        {
            // samples left open by an early return under this one are closed with it
            while (mSamples.Count > 0)
            {
                Sample sample = mSamples.Pop();
                if (sample.Category != category || sample.Name != name)
                    continue;
                long elapsed = mClock.ElapsedMilliseconds - sample.Start;
                if (elapsed > SlowSampleMs)
                    Write(string.Format("slow sample {0}/{1}: {2} ms", category, name, elapsed));
                return;
            }
            Write(string.Format("EndSample {0}/{1} without a matching BeginSample", category, name));
        }

        private static void Write(string text)
        {
            UT_Utility.TDebug.LogWarning("SmartProfiler: {0}", text);
        }
    }
}
