using System;

namespace AldeTo.Fx.Utilities.Encoding
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Returns a new array with count bytes of the array, from start on.
        /// </summary>
        public static byte[] ChopByteArray(this byte[] array, long start, long count)
        {
            // Array.Copy throws when start plus count runs past the source, so nothing is clamped.
            byte[] result = new byte[count];
            Array.Copy(array, start, result, 0, count);
            return result;
        }
    }
}
