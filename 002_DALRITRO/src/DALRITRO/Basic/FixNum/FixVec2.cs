namespace DALRITRO.Basic.FixNum
{
    using System;

    /// <summary>
    /// A 2D vector of Fix for the lockstep logic; its hash feeds the sync checks.
    /// </summary>
    [Serializable]
    public struct FixVec2 : IEquatable<FixVec2>
    {
        public static readonly FixVec2 Zero = new FixVec2(Fix.Zero, Fix.Zero);

        public Fix x;
        public Fix y;

        public FixVec2(Fix x, Fix y)
        {
            this.x = x;
            this.y = y;
        }

        public FixVec2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static FixVec2 operator +(FixVec2 a, FixVec2 b) { return new FixVec2(a.x + b.x, a.y + b.y); }
        public static FixVec2 operator -(FixVec2 a, FixVec2 b) { return new FixVec2(a.x - b.x, a.y - b.y); }
        public static FixVec2 operator -(FixVec2 a) { return new FixVec2(-a.x, -a.y); }
        public static FixVec2 operator *(FixVec2 a, Fix b) { return new FixVec2(a.x * b, a.y * b); }
        public static FixVec2 operator *(Fix a, FixVec2 b) { return new FixVec2(a * b.x, a * b.y); }
        public static FixVec2 operator /(FixVec2 a, Fix b) { return new FixVec2(a.x / b, a.y / b); }
        public static bool operator ==(FixVec2 a, FixVec2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(FixVec2 a, FixVec2 b) { return a.x != b.x || a.y != b.y; }

        /// <summary>Length, the floor of the exact root of the raw squares.</summary>
        public Fix GetMagnitude()
        {
            long rx = x.Raw;
            long ry = y.Raw;
            return new Fix((int)FixMath.Sqrt((ulong)(rx * rx) + (ulong)(ry * ry)));
        }

        /// <summary>This vector scaled to length one; the zero vector stays zero. This one is left as it is.</summary>
        public FixVec2 Normalize()
        {
            Fix magnitude = GetMagnitude();
            if (magnitude == Fix.Zero)
                return Zero;
            return new FixVec2(x / magnitude, y / magnitude);
        }

        public bool Equals(FixVec2 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is FixVec2 && this == (FixVec2)obj;
        }

        public override int GetHashCode()
        {
            return unchecked(x.Raw * 397) ^ y.Raw;
        }

        public override string ToString()
        {
            return string.Format("({0}, {1})", x, y);
        }
    }
}
