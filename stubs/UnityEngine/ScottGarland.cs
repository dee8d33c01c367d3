// Stand-in for the ScottGarland.BigInteger library class, handing on to System.Numerics.BigInteger.
using System;
using System.Globalization;
using NBig = System.Numerics.BigInteger;

namespace ScottGarland
{
    public class BigInteger
    {
        public static readonly BigInteger zero = new BigInteger(0);
        public static readonly BigInteger one = new BigInteger(1);
        public static readonly BigInteger nOne = new BigInteger(-1);
        public static readonly BigInteger hundred = new BigInteger(100);

        readonly NBig value;

        BigInteger(NBig value) { this.value = value; }
        public BigInteger(long number) { value = number; }
        public BigInteger(string digits)
        {
            value = NBig.Parse(digits.Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        }

        public static BigInteger Add(BigInteger l, BigInteger r) { return new BigInteger(l.value + r.value); }
        public static BigInteger Subtract(BigInteger l, BigInteger r) { return new BigInteger(l.value - r.value); }
        public static BigInteger Multiply(BigInteger l, BigInteger r) { return new BigInteger(l.value * r.value); }
        public static BigInteger Divide(BigInteger l, BigInteger r) { return new BigInteger(NBig.Divide(l.value, r.value)); }
        public static BigInteger Modulus(BigInteger l, BigInteger r) { return new BigInteger(NBig.Remainder(l.value, r.value)); }
        public static BigInteger MultiplyByInt(BigInteger l, int r) { return new BigInteger(l.value * r); }

        /// <summary>Exact product with the float's decimal value, truncated toward zero.</summary>
        public static BigInteger MultiplyByFloat(BigInteger l, float r)
        {
            decimal d = (decimal)r;
            int[] bits = decimal.GetBits(d);
            var mantissa = new NBig((uint)bits[0]) | (new NBig((uint)bits[1]) << 32) | (new NBig((uint)bits[2]) << 64);
            if (d < 0) mantissa = -mantissa;
            int scale = (bits[3] >> 16) & 0xFF;
            return new BigInteger(NBig.Divide(l.value * mantissa, NBig.Pow(10, scale)));
        }

        public static long ToInt64(BigInteger v) { return (long)v.value; }

        public int CompareTo(BigInteger value) { return Math.Sign(this.value.CompareTo(value.value)); }
        public BigInteger Negate() { return new BigInteger(-value); }
        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
    }
}
