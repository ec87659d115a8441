/*
 * Pulls the fields of the zeroth IFD out of the Exif block of a JPEG-style file. ExtractImageTags
 * runs through LoadImage on the first 5 KiB of the file. It finds the first APP1 marker, checks
 * the six-byte Exif identifier, and reads the 8-byte TIFF header for the byte order, the 42 check
 * and the zeroth IFD offset. GetIFDBlock splits that IFD into 12-byte entries. GetIFDField puts
 * each entry into machine order when the data is big-endian, then either decodes an inline value
 * into Text or records its offset. The parsed list replaces Fields, which the static helpers read
 * from a new extractor on each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AldeTo.Fx.FileTags.Common;
using AldeTo.Fx.FileTags.Exif;
using AldeTo.Fx.FileTags.Tiff;
using AldeTo.Fx.Utilities.Encoding;

namespace AldeTo.Fx.Utilities.ImageProcessing
{
    public class TiffTagExtractor : BaseFileTagExtractor
    {
        #region Constructor
        public TiffTagExtractor()
        {
            Fields = new List<IFDField>();
        }
        #endregion Constructor

        #region Attributes
        public List<IFDField> Fields
        {
            get;
            set;
        }
        #endregion Attributes

        #region Static Methods
        /// <summary>
        /// Decodes from the field's Value bytes according to TypeId. Element types not listed leave
        /// the result empty. ULong and SLong go through GetValue&lt;ulong&gt; and
        /// GetValue&lt;long&gt;, which read only 32 bits. String decoding keeps trailing zero bytes
        /// as NUL characters.
        /// </summary>
        public static string GetTiffTagValue(IFDField t)
        {
            string result = string.Empty;
            switch (t.TypeId)
            {
                case IFDFieldElementType.String:
                    result = GetValue<string>(t.Value.ToArray());
                    break;
                case IFDFieldElementType.UShort:
                    result = GetValue<ushort>(t.Value.ToArray()).ToString();
                    break;
                case IFDFieldElementType.ULong:
                    result = GetValue<ulong>(t.Value.ToArray()).ToString();
                    break;
                case IFDFieldElementType.SLong:
                    result = GetValue<long>(t.Value.ToArray()).ToString();
                    break;
                case IFDFieldElementType.Rational:
                    result = GetValue<Rational>(t.Value.ToArray()).Value.ToString();
                    break;
            }
            return result;
        }
        /// <summary>
        /// Loads the file again on every call. Returns null both when no field has the code and
        /// when several fields do.
        /// </summary>
        public static IFDField GetTiffTag(string filePath, int tagCode)
        {
            IFDField result = null;
            TiffTagExtractor tte = new TiffTagExtractor();
            tte.LoadImage(filePath);

            var found = from f in tte.Fields
                        where ((int)f.TagId) == tagCode
                        select f;

            if (found.Count() == 1)
            {
                result = found.First();
            }
            return result;
        }

        /// <summary>
        /// Builds a new extractor on each call, so the list holds only the zeroth IFD's fields of
        /// that file.
        /// </summary>
        public static List<IFDField> GetAllTiffTags(string filePath)
        {
            TiffTagExtractor tte = new TiffTagExtractor();
            tte.LoadImage(filePath);

            return tte.Fields;
        }
        #endregion Static Methods

        #region Members
        /// <summary>
        /// Example: with the APP1 marker at index 2, the TIFF header starts 10 bytes later, at 12.
        /// Those 10 bytes are the 2-byte marker, the 2-byte length and the 6-byte Exif identifier.
        /// The check on app1SectionIndex + 18 covers those 10 bytes plus the 8-byte TIFF header,
        /// which keeps the fixed-size reads below in range.
        /// </summary>
        protected override void ExtractImageTags(List<byte> bytes)
        {
            App1Header app1Header = new App1Header();

            int app1SectionIndex = LocateApp1FileMarkIndex(bytes);
            if (app1SectionIndex < 0 || (long)app1SectionIndex + 18 > bytes.Count)
            {
                throw new InvalidDataException("APP1 Header is not present in the file data");
            }
            uint app1SectionLength = GetApp1SectionLength(bytes, app1SectionIndex);

            if (!CheckExifIdentifierPosition(bytes, app1SectionIndex))
            {
                throw new InvalidDataException("Exif ID is not properly located on APP1 Header");
            }



            app1Header.TiffHeaderOffset = app1SectionIndex + 10;
            app1Header.TiffHeader = GetTiffHeader(bytes, app1Header.TiffHeaderOffset);
            // GetOffsetToZerothIFD turns the usual offset 8 into 0. With the header at 12, the
            // zeroth IFD is therefore read at 12 + 8 + 0 = 20, right after the header.
            app1Header.ZerothHeaderOffset = app1Header.TiffHeaderOffset + 8 + app1Header.TiffHeader.OffsetToZerothIFD;
            app1Header.ZerothHeader = GetIFDBlock(bytes, app1Header.ZerothHeaderOffset, app1Header.TiffHeader.ByteOrder);
            app1Header.ExifHeaderOffset = app1Header.TiffHeaderOffset + 8 + (int)app1Header.ZerothHeader.OffsetTo1stIFD;

            // app1Header is local, so only the zeroth IFD's field list outlives the call. Any
            // InvalidDataException thrown above leaves Fields as it was.
            Fields = app1Header.ZerothHeader.IFDFields;
        }

        /// <summary>
        /// For big-endian data, builds a new 12-byte entry by reversing the tag (bytes 0–1), type
        /// (2–3) and count (4–7) separately, so BitConverter reads them like little-endian data.
        /// Little-endian entries come back as the same array.
        /// </summary>
        private byte[] SortIFDFieldBytes(Endianness e, byte[] bytes)
        {
            if (e == Endianness.BigEndian)
            {
                byte[] result = new byte[12];

                ShiftBytes(ref result, bytes, 0, 2);
                ShiftBytes(ref result, bytes, 2, 2);
                ShiftBytes(ref result, bytes, 4, 4);

                // A value that fits in the field is sorted element by element; an offset as a whole.
                IFDTagTypesDictionary itt = new IFDTagTypesDictionary();
                IFDFieldElementType type = (IFDFieldElementType)BitConverter.ToUInt16(result, 2);
                // Example: a type with 2-byte elements and count 2 fits in the four value bytes,
                // so bytes 8–9 and 10–11 are each reversed. With count 3 (6 bytes), or with an
                // unknown type, all four bytes are reversed together as one offset.
                int elementLength = itt.ContainsKey(type) && itt[type].BytesLength < 4
                    && BitConverter.ToUInt32(result, 4) * itt[type].BytesLength <= 4 ? itt[type].BytesLength : 4;
                for (int i = 8; i < 12; i += elementLength)
                    ShiftBytes(ref result, bytes, i, elementLength);


                return result;

            }
            else
            {
                return bytes;
            }
        }

        /// <summary>
        /// Writes bytes[start..start+count) reversed into the same positions of result and leaves
        /// the rest of result untouched.
        /// </summary>
        private void ShiftBytes(ref byte[] result, byte[] bytes, int start, int count)
        {
            byte[] chopped = bytes.ChopByteArray(start, count).Reverse().ToArray();
            chopped.CopyTo(result, start);
        }
        #region Load Pictures Methods
        /// <summary>
        /// Returns the index of the first byte pair that matches App1Header.App1Marker, or -1.
        /// Pairs starting in the last six positions are never examined, so a list of six or fewer
        /// bytes always gives -1.
        /// </summary>
        private int LocateApp1FileMarkIndex(List<byte> lb)
        {
            int result = -1;
            for (int i = 0; i < lb.Count - 6; i++)
            {
                if (lb[i] == App1Header.App1Marker[0] && lb[i + 1] == App1Header.App1Marker[1])
                {
                    result = i;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads the two bytes after the marker with ToInt16 in machine byte order. A negative
        /// 16-bit result wraps to a large uint.
        /// </summary>
        private uint GetApp1SectionLength(List<byte> bytes, int app1SectionIndex)
        {
            var chop = bytes.ToArray().ChopByteArray(app1SectionIndex + 2, 2);
            var iv = BitConverter.ToInt16(chop, 0);
            return (uint)iv;
        }

        /// <summary>
        /// The identifier must start right after the marker and its 2-byte length, at
        /// app1SectionIndex + 4, and must match all six ExifHeaderMark bytes.
        /// </summary>
        private bool CheckExifIdentifierPosition(List<byte> lb, int app1SectionIndex)
        {
            var chop = lb.ToArray().ChopByteArray(app1SectionIndex + 4, 6);
            return (chop[0] == App1Header.ExifHeaderMark[0]
                && chop[1] == App1Header.ExifHeaderMark[1]
                && chop[2] == App1Header.ExifHeaderMark[2]
                && chop[3] == App1Header.ExifHeaderMark[3]
                && chop[4] == App1Header.ExifHeaderMark[4]
                && chop[5] == App1Header.ExifHeaderMark[5]);
        }
        #endregion Load Pictures Methods

        #region Load Block Detail Methods

        /// <summary>
        /// Bytes 0–1 give the byte order, bytes 2–3 must hold 42 in that order, and bytes 4–7 give
        /// the zeroth IFD offset. A failed 42 check throws InvalidDataException.
        /// </summary>
        private TiffHeader GetTiffHeader(List<byte> bytes, int tiffHeaderIndex)
        {
            TiffHeader result = new TiffHeader();
            var chop = bytes.ToArray().ChopByteArray(tiffHeaderIndex, 8);
            result.ByteOrder = GetEndiannes(chop.ToList());

            if (!CheckTiffId(chop.ToList(), result.ByteOrder))
            {
                throw new InvalidDataException("TIFF ID is not properly located on TIFF Header");
            }

            result.OffsetToZerothIFD = GetOffsetToZerothIFD(chop, result.ByteOrder);

            return result;

        }



        /// <summary>
        /// Reverses bytes 4–7 of a big-endian header, then reads them as an unsigned 32-bit value.
        /// The common value 8 means the IFD follows the 8-byte header; it is mapped to 0 because
        /// ExtractImageTags already adds 8.
        /// </summary>
        private long GetOffsetToZerothIFD(byte[] tiffHeaderBytes, Endianness endianness)
        {
            long result = 0;

            byte[] chop = tiffHeaderBytes.ChopByteArray(4, 4);

            if (endianness == Endianness.BigEndian)
            {
                chop = chop.Reverse().ToArray();
            }

            long offset = GetLongValue(chop);
            if (offset == 8)
            {
                offset = 0;
            }

            result = offset;
            return result;
        }

        /// <summary>
        /// Example: big-endian 00 2A is reversed to 2A 00 and passes; little-endian 2A 00 passes
        /// unchanged.
        /// </summary>
        private bool CheckTiffId(List<byte> bytes, Endianness e)
        {
            var chop = bytes.ToArray().ChopByteArray(2, 2);

            byte[] result = SortBytes(e, chop);
            return (result[0] == 42 && result[1] == 00);
        }

        /// <summary>
        /// TIFF byte-order marks repeat one byte twice, so this 16-bit read gives the same value on
        /// any machine. The value is cast to Endianness without checking that it is defined.
        /// </summary>
        private Endianness GetEndiannes(List<byte> bytes)
        {
            Endianness result = 0;
            var chop = bytes.ToArray().ChopByteArray(0, 2);
            result = (Endianness)BitConverter.ToInt16(chop, 0);

            return result;
        }

        /// <summary>
        /// Reads bytes 2–3 after tiffHeaderIdx as a machine-order 16-bit value. It expects 42 for
        /// little-endian data and 10752 (42 × 256) for big-endian, which is how 00 2A reads on a
        /// little-endian machine. Any other Endianness value gives false.
        /// </summary>
        private bool CheckEndianness(List<byte> bytes, Endianness endianness, int tiffHeaderIdx)
        {
            var chop = bytes.ToArray().ChopByteArray(tiffHeaderIdx + 2, 2);


            if (endianness == Endianness.LittleEndian)
            {
                int n = BitConverter.ToInt16(chop, 0);
                if (42 == n)
                    return true;
            }
            else if (endianness == Endianness.BigEndian)
            {
                int n = BitConverter.ToInt16(chop, 0);
                if (10752 == n)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Example: an IFD at 20 with 3 entries has its count at 20–21, its entries at 22–57 and
        /// the next-IFD offset at 58–61. At least 62 bytes must therefore be loaded, or
        /// InvalidDataException is thrown.
        /// </summary>
        private IFDHeader GetIFDBlock(List<byte> bytes, long blockDataOffset, Endianness e)
        {
            IFDHeader result = new IFDHeader();

            if (blockDataOffset < 0 || blockDataOffset + 2 > bytes.Count)
            {
                throw new InvalidDataException("IFD offset lies outside the file data");
            }

            byte[] chop = bytes.ToArray().ChopByteArray(blockDataOffset, 2);

            var sortedfieldsNoBytes = SortBytes(e, chop);


            // The count is read as an unsigned 16-bit value, so it lies between 0 and 65535.
            var fieldsNo = (int)GetShortValue(sortedfieldsNoBytes);

            if (fieldsNo < 0 || blockDataOffset + 2 + ((long)fieldsNo * 12) + 4 > bytes.Count)
            {
                throw new InvalidDataException("IFD field count exceeds the file data");
            }

            result.FieldsCount = (uint)fieldsNo;
            result.FieldsData = GetIFDFieldsBytes(bytes, (int)blockDataOffset, fieldsNo);

            result.IFDFields = GetIFDFields(result.FieldsData, (int)result.FieldsCount, e);

            // The 4-byte offset to the next IFD follows the last entry.
            byte[] chopFirstIFD = bytes.ToArray().ChopByteArray(blockDataOffset + (fieldsNo * 12) + 2, 4);

            var sortedOffsetBytes = SortBytes(e, chopFirstIFD);

            result.OffsetTo1stIFD = GetUIntValue(sortedOffsetBytes);

            return result;
        }

        private List<byte> GetIFDFieldsBytes(List<byte> bytes, int blockDataOffset, int count)
        {
            var result = bytes.ToArray().ChopByteArray(blockDataOffset + 2, count * (12));

            return result.ToList();
        }

        /// <summary>
        /// Big-endian input is reversed into a new array. Little-endian input is returned as the
        /// same array, not a copy, so changing the result changes the caller's bytes.
        /// </summary>
        private byte[] SortBytes(Endianness e, byte[] bytes)
        {
            byte[] result = new byte[bytes.Length];

            if (e == Endianness.BigEndian)
            {
                ShiftBytes(ref result, bytes, 0, bytes.Length);
            }
            else
            {
                result = bytes;
            }

            return result;
        }

        private List<IFDField> GetIFDFields(List<byte> blockDataBytes, int fieldsCount, Endianness e)
        {
            List<IFDField> result = new List<IFDField>();

            byte[][] tagsBytes = ExtractTagsBytes(blockDataBytes, fieldsCount);

            foreach (byte[] fieldBytes in tagsBytes)
            {
                IFDField nextField = GetIFDField(fieldBytes, e);
                result.Add(nextField);
            }


            return result;
        }

        /// <summary>
        /// Expects at least tagsNumber × 12 bytes, which GetIFDBlock has already checked. Each
        /// entry is copied into its own 12-byte array.
        /// </summary>
        private byte[][] ExtractTagsBytes(List<byte> bytes, int tagsNumber)
        {
            byte[][] result = new byte[tagsNumber][];

            for (int i = 0; i < tagsNumber; i++)
            {
                byte[] entry = new byte[12];
                bytes.CopyTo(i * 12, entry, 0, 12);

                result[i] = entry;
            }

            return result;
        }

        /// <summary>
        /// Tag, type and count come from the reordered entry. Value starts as the raw four bytes
        /// and is replaced by the reordered bytes only when the tag code is above zero and the type
        /// is in IFDTagTypesDictionary. In that case IsOffset is set when count × element length
        /// exceeds 4; for example, count 3 of a 2-byte type gives 6. Offset entries get only
        /// ValueOffset; the others get Text from GetTiffTagValue.
        /// </summary>
        private IFDField GetIFDField(byte[] fieldBytes, Endianness e)
        {

            IFDField result = new IFDField();


            byte[] sortedFieldBytes = SortIFDFieldBytes(e, fieldBytes);

            result.TagId = (TagCode)GetUShortValue(sortedFieldBytes.ChopByteArray(0, 2));
            result.TypeId = (IFDFieldElementType)GetUShortValue(sortedFieldBytes.ChopByteArray(2, 2));

            result.Count = GetUIntValue(sortedFieldBytes.ChopByteArray(4, 4));
            result.Value = fieldBytes.ChopByteArray(8, 4);

            result.ValueOffset = 0;

            IFDTagTypesDictionary itt = new IFDTagTypesDictionary();
            if (((int)result.TagId) > 0 && itt.ContainsKey(result.TypeId))
            {

                result.IsOffset = (result.Count * itt[result.TypeId].BytesLength > 4);

                result.Value = sortedFieldBytes.ChopByteArray(8, 4);
            }

            if (result.IsOffset)
            {
                result.ValueOffset = GetUIntValue(sortedFieldBytes.ChopByteArray(8, 4));
            }
            else
            {
                // GET VALUE
                result.Text = GetTiffTagValue(result);
            }

            return result;
        }
        #endregion Load Block Detail Methods

        #endregion Members
    }
}
