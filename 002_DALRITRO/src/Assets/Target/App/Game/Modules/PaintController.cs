using System.Collections.Generic;
using Es.InkPainter;

namespace Assets.Target.App.Game.Modules
{
    /// <summary>
    /// Paint figures per InkCanvas, shown by the paint tool window: how many paints and batches
    /// each canvas has taken since the figures were last reset.
    /// </summary>
    public class PaintController
    {
        public class Counter
        {
            public int Sum;

            public void Reset()
            {
                Sum = 0;
            }
        }

        public class PaintCounter
        {
            public Counter Paint = new Counter();
            public Counter Batch = new Counter();
        }

        public static readonly PaintController Singleton = new PaintController();

        public Dictionary<InkCanvas, PaintCounter> PaintStatistic = new Dictionary<InkCanvas, PaintCounter>();
    }
}
