// Stand-in for ScottGarland.BigInteger. Replacement that hands the arithmetic on to System.Numerics.BigInteger.
// A byte array is read as an unsigned big-endian number, as RSA keys and blocks are written.
namespace ScottGarland
{
    public sealed class BigInteger
    {
        readonly System.Numerics.BigInteger value;

        BigInteger(System.Numerics.BigInteger value) => this.value = value;

        public BigInteger(long number) => value = number;

        public BigInteger(byte[] bigEndianBytes) => value = new System.Numerics.BigInteger(bigEndianBytes, isUnsigned: true, isBigEndian: true);

        public bool IsZero => value.IsZero;

        public static BigInteger RightShift(BigInteger a, int shift) => new BigInteger(a.value >> shift);

        public static BigInteger BitwiseAnd(BigInteger a, BigInteger b) => new BigInteger(a.value & b.value);

        public static BigInteger operator *(BigInteger a, BigInteger b) => new BigInteger(a.value * b.value);

        public static BigInteger operator %(BigInteger a, BigInteger b) => new BigInteger(a.value % b.value);

        // Upper-case hexadecimal digits without leading zeros ("0" for zero).
        public string ToHexString()
        {
            if (value.Sign < 0) return "-" + new BigInteger(-value).ToHexString();
            string hex = value.ToString("X").TrimStart('0');
            return hex.Length == 0 ? "0" : hex;
        }
    }
}
