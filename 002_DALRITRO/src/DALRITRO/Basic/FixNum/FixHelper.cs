namespace DALRITRO.Basic.FixNum
{
    using UnityEngine;

    /// <summary>
    /// Conversions between Fix and the engine's float types, and direction helpers of the logic.
    /// </summary>
    public static class FixHelper
    {
        // one component of a normalized vector on the wire: [-1, 1] as [-32767, 32767]
        private const int WIRE_SCALE = 32767;

        /// <summary>Nearest Fix to a float; the same float gives the same bits everywhere.</summary>
        public static Fix Float2Fix(float value)
        {
            return new Fix((int)System.Math.Round((double)value * Fix.ONE_RAW, System.MidpointRounding.AwayFromZero));
        }

        public static FixVec2 ToFix(this Vector2 v)
        {
            return new FixVec2(Float2Fix(v.x), Float2Fix(v.y));
        }

        public static Vector2 ToNoneFix(this FixVec2 v)
        {
            return new Vector2((float)v.x, (float)v.y);
        }

        public static Fix Distance(FixVec2 a, FixVec2 b)
        {
            return (a - b).GetMagnitude();
        }

        /// <summary>Unit direction from one point to another; zero when they meet.</summary>
        public static FixVec2 CalcForward(FixVec2 from, FixVec2 to)
        {
            return (to - from).Normalize();
        }

        /// <summary>Angle of a direction in degrees, counter-clockwise from +x.</summary>
        public static Fix CalcForwardAngle(FixVec2 forward)
        {
            return FixMath.Atan2(forward.y, forward.x);
        }

        /// <summary>Rotates a vector counter-clockwise by an angle in degrees.</summary>
        public static FixVec2 RotateForwardWithAngle(FixVec2 forward, Fix angle)
        {
            Fix cos = FixMath.Cos(angle);
            Fix sin = FixMath.Sin(angle);
            return new FixVec2(forward.x * cos - forward.y * sin, forward.x * sin + forward.y * cos);
        }

        /// <summary>Packs a vector with components in [-1, 1] into one int, x in the high 16 bits.</summary>
        public static int EncodeNormalizedFixVec2(FixVec2 v)
        {
            return (ToWire(v.x.Raw) << 16) | (ToWire(v.y.Raw) & 0xFFFF);
        }

        public static FixVec2 DecodeNormalizedFixVec2(int value)
        {
            return new FixVec2(new Fix(FromWire(value >> 16)), new Fix(FromWire((short)(value & 0xFFFF))));
        }

        private static int ToWire(int raw)
        {
            raw = System.Math.Max(-Fix.ONE_RAW, System.Math.Min(Fix.ONE_RAW, raw));
            return (int)RoundDiv((long)raw * WIRE_SCALE, Fix.ONE_RAW);
        }

        private static int FromWire(int wire)
        {
            return (int)RoundDiv((long)wire * Fix.ONE_RAW, WIRE_SCALE);
        }

        // integer division rounding half away from zero
        private static long RoundDiv(long a, long b)
        {
            return a >= 0 ? (a + b / 2) / b : -((-a + b / 2) / b);
        }
    }
}
