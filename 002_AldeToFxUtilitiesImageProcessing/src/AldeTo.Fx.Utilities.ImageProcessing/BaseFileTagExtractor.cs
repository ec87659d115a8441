/*
 * Loads the opening bytes of a file and provides small helpers that decode raw byte arrays into
 * values. LoadImage keeps the file's FileInfo and its first 5 KiB in the protected fields, then
 * passes those bytes to the subclass's ExtractImageTags, which does all the parsing. The static
 * Get…Value helpers use BitConverter, which reads in the machine's byte order, so callers reverse
 * big-endian data before decoding it. GetValue<T> picks a helper from the short name of T.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using AldeTo.Fx.FileTags.Common;
using AldeTo.Fx.Utilities.Encoding;

namespace AldeTo.Fx.Utilities.ImageProcessing
{
    public abstract class BaseFileTagExtractor
    {
        #region Attributes
        protected FileInfo fi;
        protected List<byte> bytes;
        #endregion Attributes

        protected abstract void ExtractImageTags(List<byte> bytes);

        /// <summary>
        /// Only the first 5 * 1024 = 5120 bytes are read, so any tag data the subclass needs must
        /// lie within them. Each call replaces fi and bytes.
        /// </summary>
        public void LoadImage(string filePath)
        {
            fi = new FileInfo(filePath);
            bytes = GetFileBytes(fi, 0, 5 * 1024);

            ExtractImageTags(bytes);
        }

        /// <summary>
        /// Reads from the beginning of the file into a buffer of the requested size. Bytes that the
        /// single Read call doesn't fill stay zero, so the returned list always has exactly the
        /// requested length. FileShare.Read lets other readers keep the file open.
        /// </summary>
        protected List<byte> GetFileBytes(FileInfo fi, long startIndex, long bytes)
        {
            byte[] buffer = new byte[bytes];

            using (var reader = fi.Open(FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                reader.Read(buffer, 0, buffer.Length);
            }

            List<byte> result = new List<byte>();
            result.AddRange(buffer);
            return result;
        }


        #region ByteManagement
        public static string GetStringValue(byte[] array)
        {
            return System.Text.Encoding.UTF8.GetString(array);
        }
        public static ushort GetShortValue(byte[] array)
        {
            return BitConverter.ToUInt16(array, 0);
        }
        public static ushort GetUShortValue(byte[] array)
        {
            return BitConverter.ToUInt16(array, 0);
        }
        public static uint GetUIntValue(byte[] array)
        {
            return BitConverter.ToUInt32(array, 0);
        }
        public static int GetIntValue(byte[] array)
        {
            return BitConverter.ToInt32(array, 0);
        }
        public static int GetSIntValue(byte[] array)
        {
            return BitConverter.ToInt32(array, 0);
        }
        public static long GetLongValue(byte[] array)
        {
            return BitConverter.ToUInt32(array, 0);
        }
        public static long GetSLongValue(byte[] array)
        {
            return BitConverter.ToInt32(array, 0);
        }
        /// <summary>
        /// Needs at least 8 bytes: the numerator comes from the first four and the denominator from
        /// the next four, both unsigned.
        /// </summary>
        public static Rational GetRationalValue(byte[] array)
        {
            return new Rational
            {
                Numerator = BitConverter.ToUInt32(array, 0),
                Denominator = BitConverter.ToUInt32(array, 4)
            };
        }
        /// <summary>
        /// Same layout as GetRationalValue, but both halves are read as signed 32-bit values.
        /// </summary>
        public static Rational GetSRationalValue(byte[] array)
        {
            return new Rational
            {
                Numerator = BitConverter.ToInt32(array, 0),
                Denominator = BitConverter.ToInt32(array, 4)
            };
        }
        /// <summary>
        /// Casts the leading 16-bit value to IFDFieldElementType without checking that it is a
        /// defined member.
        /// </summary>
        public static IFDFieldElementType GetTagValueType(byte[] array)
        {
            return (IFDFieldElementType)(BitConverter.ToInt16(array.ChopByteArray(0, 2), 0));
        }
        /// <summary>
        /// The switch key is T's full type name, upper-cased, after the last dot: System.UInt16
        /// becomes UINT16. Each branch boxes a value of exactly the CLR type that (T)result later
        /// unboxes, which is why INT16 and UINT64 cast explicitly. Any name not listed throws
        /// InvalidCastException.
        /// </summary>
        public static T GetValue<T>(byte[] array)
        {
            var result = new object();
            switch (typeof(T).ToString().ToUpper().Substring((typeof(T).ToString().LastIndexOf('.') + 1)))
            {
                case "STRING":
                    result = GetStringValue(array);
                    break;
                case "INT16":
                    result = (short)GetShortValue(array);
                    break;
                case "TAGTYPECODE":
                case "VALUEELEMENTTYPE":
                    result = (int)GetShortValue(array);
                    break;
                case "USHORT":
                case "UINT16":
                    result = GetUShortValue(array);
                    break;
                case "UINT32":
                    result = GetUIntValue(array);
                    break;
                case "INT32":
                    result = GetIntValue(array);
                    break;
                case "TIFFTAGCODE":
                    result = GetTagValueType(array);
                    break;
                case "RATIONAL":
                    result = GetRationalValue(array);
                    break;
                case "SRATIONAL":
                    result = GetSRationalValue(array);
                    break;
                // INT64 and UINT64 are filled from only the first four bytes, read as a signed or
                // unsigned 32-bit value and widened.
                case "INT64":
                    result = GetSLongValue(array);
                    break;
                case "UINT64":
                    result = (ulong)GetLongValue(array);
                    break;
                default:
                    throw new InvalidCastException("Cast not supported by the library.");
            }
            return (T)result;
        }
        #endregion ByteManagement
    }
}
