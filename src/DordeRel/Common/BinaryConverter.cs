using System.Collections;

namespace DordeRel.Common
{
    public static class BinaryConverter
    {
        /// <summary>
        /// Writes the low bits of the value into the bit array, bit 0 first.
        /// </summary>
        public static void ToBinary(int value, ref BitArray bits)
        {
            for (int i = 0; i < bits.Length; i++)
                bits[i] = (value & (1 << i)) != 0;
        }
    }
}
