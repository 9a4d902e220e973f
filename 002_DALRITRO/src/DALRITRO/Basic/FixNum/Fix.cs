/*
 * Stores a number as its value times 65536 in one int, so 1.5 is raw 98304, and does all its
 * arithmetic on those raw integers. Addition and subtraction work on the raw values directly.
 * Multiplication and division widen to long and shift by 16 bits to keep the scale.
 */
namespace DALRITRO.Basic.FixNum
{
    using System;
    using System.Globalization;

    /// <summary>
    /// A fixed-point number for the lockstep logic: 16.16 in an int, integer arithmetic only,
    /// so every machine computes the same bits.
    /// </summary>
    [Serializable]
    public struct Fix : IEquatable<Fix>, IComparable<Fix>
    {
        public const int FRACTION_BITS = 16;
        public const int ONE_RAW = 1 << FRACTION_BITS;

        public static readonly Fix Zero = new Fix(0);
        public static readonly Fix One = new Fix(ONE_RAW);
        public static readonly Fix Half = new Fix(ONE_RAW / 2);
        public static readonly Fix MinusOne = new Fix(-ONE_RAW);

        private int mRaw;

        /// <summary>Makes a Fix from its raw 16.16 bits.</summary>
        public Fix(int raw)
        {
            mRaw = raw;
        }

        public int Raw
        {
            get { return mRaw; }
        }

        /// <summary>numerator / denominator, truncated toward zero.</summary>
        public static Fix Ratio(int numerator, int denominator)
        {
            // The numerator is shifted up before dividing, so Ratio(1, 3) gives raw 65536 / 3 =
            // 21845. A zero denominator throws DivideByZeroException.
            return new Fix((int)(((long)numerator << FRACTION_BITS) / denominator));
        }

        public static Fix Ratio(int value)
        {
            return new Fix(value << FRACTION_BITS);
        }

        public static implicit operator Fix(int value)
        {
            return new Fix(value << FRACTION_BITS);
        }

        /// <summary>Truncates toward zero, as a float to int cast does.</summary>
        public static explicit operator int(Fix value)
        {
            // Negative values are shifted as positives and then negated, so -1.5 (raw -98304)
            // gives -1, not the -2 that an arithmetic shift would give.
            return value.mRaw >= 0 ? value.mRaw >> FRACTION_BITS : -(-value.mRaw >> FRACTION_BITS);
        }

        public static explicit operator float(Fix value)
        {
            return value.mRaw / (float)ONE_RAW;
        }

        public static Fix operator +(Fix a, Fix b) { return new Fix(a.mRaw + b.mRaw); }
        public static Fix operator -(Fix a, Fix b) { return new Fix(a.mRaw - b.mRaw); }
        public static Fix operator -(Fix a) { return new Fix(-a.mRaw); }

        public static Fix operator *(Fix a, Fix b)
        {
            // The 64-bit product has 32 fraction bits, and the shift drops 16 of them. For 1.5 *
            // 2, 98304 * 131072 = 12884901888, which shifts to 196608, that is 3.
            return new Fix((int)(((long)a.mRaw * b.mRaw) >> FRACTION_BITS));
        }

        public static Fix operator /(Fix a, Fix b)
        {
            // Shifting the dividend up first keeps 16 fraction bits in the quotient. A zero
            // divisor throws DivideByZeroException.
            return new Fix((int)(((long)a.mRaw << FRACTION_BITS) / b.mRaw));
        }

        public static bool operator ==(Fix a, Fix b) { return a.mRaw == b.mRaw; }
        public static bool operator !=(Fix a, Fix b) { return a.mRaw != b.mRaw; }
        public static bool operator <(Fix a, Fix b) { return a.mRaw < b.mRaw; }
        public static bool operator >(Fix a, Fix b) { return a.mRaw > b.mRaw; }
        public static bool operator <=(Fix a, Fix b) { return a.mRaw <= b.mRaw; }
        public static bool operator >=(Fix a, Fix b) { return a.mRaw >= b.mRaw; }

        public int CompareTo(Fix other)
        {
            return mRaw.CompareTo(other.mRaw);
        }

        public bool Equals(Fix other)
        {
            return mRaw == other.mRaw;
        }

        public override bool Equals(object obj)
        {
            return obj is Fix && ((Fix)obj).mRaw == mRaw;
        }

        public override int GetHashCode()
        {
            return mRaw;
        }

        public override string ToString()
        {
            // Prints up to five decimals with the invariant culture, so the text does not depend
            // on the machine's locale.
            return ((double)mRaw / ONE_RAW).ToString("0.#####", CultureInfo.InvariantCulture);
        }
    }
}
