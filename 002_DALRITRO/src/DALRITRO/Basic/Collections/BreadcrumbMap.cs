namespace DALRITRO.Basic.Collections
{
    using System.Collections.Generic;

    /// <summary>
    /// The crumbs of one search by cell.
    /// </summary>
    public class BreadcrumbMap
    {
        private readonly Dictionary<int, BreadCrumb> mCrumbs = new Dictionary<int, BreadCrumb>();

        public void Clear()
        {
            mCrumbs.Clear();
        }

        /// <summary>Adds the crumb under the cell of its position.</summary>
        public void Add(BreadCrumb crumb)
        {
            mCrumbs[Key((short)(int)crumb.position.x, (short)(int)crumb.position.y)] = crumb;
        }

        public BreadCrumb Find(short x, short y)
        {
            BreadCrumb crumb;
            mCrumbs.TryGetValue(Key(x, y), out crumb);
            return crumb;
        }

        private static int Key(short x, short y)
        {
            return (x << 16) | (ushort)y;
        }
    }
}
