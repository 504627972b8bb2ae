namespace BelbeZa.MotionBench.Infrastructure.DB
{
    using System.Reflection;

    public static class BitfieldConversion
    {
        /// <summary>
        /// Creates a bitmask with specified number of of bits
        /// </summary>
        /// <param name="fieldLength">Number of bits in the mask</param>
        /// <returns>The bitmask</returns>
        public static uint CreateMask(uint fieldLength)
        {
            uint mask = 0;
            for (int i = 0; i < fieldLength; i++)
            {
                mask |= (uint)(1 << i);
            }
            return mask;
        }

        /// <summary>
        /// Converts a struct to a long integer. Each member of the structure is converted to
        /// a bit field of the required length.
        /// </summary>
        /// <typeparam name="T">The structure that is to be converted.</typeparam>
        /// <param name="t">The structure that is to be converted.</param>
        /// <returns>The structure converted to a long integer</returns>
        /// <remarks>You should specify a BitfieldLengthAttribute for each of structure member in order
        /// to make them conform with the bitfield format.
        /// </remarks>
        public static long ToLong<T>(T t) where T: struct
        {
            long bitFieldValue = 0;

            int numBitsSoFar = 0;
            // convert each field into bitfield  
            FieldInfo[] fields = t.GetType().GetFields();
            foreach (FieldInfo field in fields)
            {
                object[] attrs = field.GetCustomAttributes(typeof(BitfieldLengthAttribute), false);

                if (attrs.Length == 1)
                {
                    BitfieldLengthAttribute attr = attrs[0] as BitfieldLengthAttribute;
                    uint fieldLength = attr.Length;

                    long mask = CreateMask(fieldLength);

                    bitFieldValue |= ((((uint)field.GetValue(t))) & mask) << numBitsSoFar;
                    numBitsSoFar += (int)fieldLength;
                }
            }

            return bitFieldValue;
        }

        /// <summary>
        /// Converts an integer to a struct, the reverse of ToLong: each member with a
        /// BitfieldLengthAttribute takes the next bit field of the required length.
        /// </summary>
        /// <typeparam name="T">The structure that is to be filled.</typeparam>
        /// <param name="value">The bit field value.</param>
        /// <returns>The structure holding the bit fields of value</returns>
        public static T CreateFromInt<T>(uint value) where T : struct
        {
            object t = new T();

            int numBitsSoFar = 0;
            foreach (FieldInfo field in typeof(T).GetFields())
            {
                object[] attrs = field.GetCustomAttributes(typeof(BitfieldLengthAttribute), false);

                if (attrs.Length == 1)
                {
                    uint fieldLength = ((BitfieldLengthAttribute)attrs[0]).Length;

                    field.SetValue(t, (uint)((value >> numBitsSoFar) & CreateMask(fieldLength)));
                    numBitsSoFar += (int)fieldLength;
                }
            }

            return (T)t;
        }
    }
}
