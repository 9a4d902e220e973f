namespace DALRITRO.Basic.Collections
{
    using System;
    using DALRITRO.Basic.FixNum;

    /// <summary>
    /// A cell visited by the A* search: its position, the cell it was reached from, and its cost.
    /// Two crumbs are equal when they stand on the same position; the cheaper one sorts first.
    /// </summary>
    public class BreadCrumb : IComparable<BreadCrumb>
    {
        public FixVec2 position;
        public BreadCrumb next;
        public int cost = int.MaxValue;
        public bool onClosedList;
        public bool onOpenList;

        public int CompareTo(BreadCrumb other)
        {
            return cost.CompareTo(other.cost);
        }

        public override bool Equals(object obj)
        {
            BreadCrumb other = obj as BreadCrumb;
            return other != null && other.position == position;
        }

        public override int GetHashCode()
        {
            return position.GetHashCode();
        }
    }
}
