/*
 * Pools BreadCrumb objects for reuse across searches. The constructor fills the stack up front,
 * Create pops a crumb or makes a new one when the stack is empty, and Recycle pushes one back.
 */
namespace DALRITRO.Basic.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// A pool of crumbs; Create hands out a crumb in its fresh state.
    /// </summary>
    public class BreadcrumbCache
    {
        private readonly Stack<BreadCrumb> mCrumbs;

        public BreadcrumbCache(int initialSize)
        {
            mCrumbs = new Stack<BreadCrumb>(initialSize);
            for (int i = 0; i < initialSize; i++)
                mCrumbs.Push(new BreadCrumb());
        }

        public BreadCrumb Create()
        {
            // Every field is reset here rather than in Recycle, so a crumb from an earlier search
            // never brings its cost, link or list flags along.
            BreadCrumb crumb = mCrumbs.Count > 0 ? mCrumbs.Pop() : new BreadCrumb();
            crumb.position = default(DALRITRO.Basic.FixNum.FixVec2);
            crumb.next = null;
            crumb.cost = int.MaxValue;
            crumb.onClosedList = false;
            crumb.onOpenList = false;
            return crumb;
        }

        public void Recycle(BreadCrumb crumb)
        {
            mCrumbs.Push(crumb);
        }
    }
}
