/*
 * Computes trigonometry, rounding and integer square roots of Fix values with integer operations
 * only. Cos adds 90 degrees and calls Sin. Sin folds any angle into [0, 90], evaluates the series
 * in SinQuarter and then sets the sign by quadrant.
 */
namespace DALRITRO.Basic.FixNum
{
    /// <summary>
    /// Deterministic math on Fix. Angles are in degrees. Sin and Cos sum a Taylor series in
    /// 2.30 fixed point; Atan2 runs CORDIC over a table of arctangents; nothing uses float.
    /// </summary>
    public static class FixMath
    {
        private const int ONE_RAW = Fix.ONE_RAW;
        private const long DEG90_RAW = 90L * ONE_RAW;
        private const long DEG360_RAW = 360L * ONE_RAW;
        // pi / 180 in 20.44
        private const long PI_OVER_180_Q44 = 307041569098L;

        // atan(2^-i) in degrees, 8.24
        private static readonly long[] ATAN_TABLE_Q24 =
        {
            754974720, 445687602, 235489088, 119537938, 60000934, 30029717, 15018523, 7509720,
            3754917, 1877466, 938734, 469367, 234684, 117342, 58671, 29335, 14668, 7334, 3667,
            1833, 917, 458, 229, 115, 57, 29, 14, 7, 4, 2,
        };

        public static Fix Sin(Fix degrees)
        {
            long r = degrees.Raw % DEG360_RAW;
            if (r < 0)
                r += DEG360_RAW;
            // For 120 degrees the quadrant is 1 and rem is 30, so the result is SinQuarter(60),
            // the sine of 180 - 120.
            long quadrant = r / DEG90_RAW;
            long rem = r % DEG90_RAW;
            switch (quadrant)
            {
                case 0: return new Fix(SinQuarter(rem));
                case 1: return new Fix(SinQuarter(DEG90_RAW - rem));
                case 2: return new Fix(-SinQuarter(rem));
                default: return new Fix(-SinQuarter(DEG90_RAW - rem));
            }
        }

        public static Fix Cos(Fix degrees)
        {
            return Sin(new Fix((int)((degrees.Raw + DEG90_RAW) % DEG360_RAW)));
        }

        /// <summary>The angle of (x, y) in degrees, in (-180, 180]; 0 for (0, 0).</summary>
        public static Fix Atan2(Fix y, Fix x)
        {
            long X = x.Raw;
            long Y = y.Raw;
            if (X == 0 && Y == 0)
                return Fix.Zero;
            long angle = 0;
            if (X < 0)
            {
                // For a negative x, the point is turned through 180 degrees so that CORDIC only
                // sees x >= 0. The angle starts at +180 or -180 to undo the turn.
                angle = Y >= 0 ? 180L << 24 : -180L << 24;
                X = -X;
                Y = -Y;
            }
            // scale up for precision, leaving room for the CORDIC gain
            long max = System.Math.Max(X, System.Math.Abs(Y));
            while (max < (1L << 58))
            {
                X <<= 1;
                Y <<= 1;
                max <<= 1;
            }
            for (int i = 0; i < ATAN_TABLE_Q24.Length; i++)
            {
                long nx;
                // Each step rotates the vector toward the x axis by the table angle and adds or
                // subtracts that angle, so once Y is near zero the sum is the answer.
                if (Y > 0)
                {
                    nx = X + (Y >> i);
                    Y -= X >> i;
                    angle += ATAN_TABLE_Q24[i];
                }
                else
                {
                    nx = X - (Y >> i);
                    Y += X >> i;
                    angle -= ATAN_TABLE_Q24[i];
                }
                X = nx;
            }
            // Converts 8.24 degrees to 16.16, rounding by adding half of the dropped 2^8. A result
            // of -180 or below is moved up by 360 to stay in (-180, 180].
            long raw = (angle + 128) >> 8;
            if (raw <= -180L * ONE_RAW)
                raw += DEG360_RAW;
            return new Fix((int)raw);
        }

        public static Fix Floor(Fix value)
        {
            // Clearing the fraction bits of a two's-complement value rounds toward minus infinity,
            // so -1.5 becomes -2; Ceiling turns -1.5 into -1.
            return new Fix(value.Raw & ~(ONE_RAW - 1));
        }

        public static Fix Ceiling(Fix value)
        {
            return new Fix((value.Raw + ONE_RAW - 1) & ~(ONE_RAW - 1));
        }

        /// <summary>Floor of the square root of a non-negative number.</summary>
        internal static ulong Sqrt(ulong value)
        {
            ulong result = 0;
            ulong bit = 1UL << 62;
            while (bit > value)
                bit >>= 2;
            // Works out the root bit by bit, two bits of the input at a time. For 10, bit starts
            // at 4, the result goes 4 then 3, and 3 is returned.
            while (bit != 0)
            {
                if (value >= result + bit)
                {
                    value -= result + bit;
                    result = (result >> 1) + bit;
                }
                else
                {
                    result >>= 1;
                }
                bit >>= 2;
            }
            return result;
        }

        // sin of an angle in [0, 90] degrees (raw 16.16), as a raw 16.16 value
        private static int SinQuarter(long degreesRaw)
        {
            // An angle in 16.16 times pi/180 in 20.44 has 60 fraction bits, and dropping 30 of
            // them gives radians in 2.30.
            long x = (degreesRaw * PI_OVER_180_Q44) >> 30;   // radians, 2.30
            long x2 = (x * x) >> 30;
            long term = x;
            long sum = x;
            for (int n = 1; n <= 7; n++)
            {
                // Each term is the previous one times -x^2 / ((2n)(2n + 1)), so the loop adds x^3
                // through x^15 with alternating signs.
                term = -((term * x2) >> 30) / (2 * n * (2 * n + 1));
                sum += term;
            }
            // Shifts 2.30 down to 16.16, adding half of the dropped 2^14 to round.
            return (int)((sum + (1 << 13)) >> 14);
        }
    }
}
