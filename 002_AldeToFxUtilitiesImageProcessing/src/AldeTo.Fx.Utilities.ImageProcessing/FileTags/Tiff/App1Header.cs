/*
 * Holders for a parsed Exif APP1 segment: where the segment and its TIFF header start, the
 * header's byte order and 0th IFD offset, and that IFD's field count, raw bytes, parsed fields and
 * link to the next IFD.
 */
using System.Collections.Generic;
using AldeTo.Fx.FileTags.Common;

namespace AldeTo.Fx.FileTags.Tiff
{
    /// <summary>
    /// The Exif APP1 segment: its marker, its TIFF header and its 0th IFD.
    /// </summary>
    public class App1Header
    {
        /// <summary>
        /// The two APP1 marker bytes, and the six-byte Exif identifier that ends in two zero bytes.
        /// </summary>
        public static readonly byte[] App1Marker = { 0xFF, 0xE1 };
        public static readonly byte[] ExifHeaderMark = { (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0 };

        public int TiffHeaderOffset { get; set; }
        public TiffHeader TiffHeader { get; set; }
        public long ZerothHeaderOffset { get; set; }
        public IFDHeader ZerothHeader { get; set; }
        public int ExifHeaderOffset { get; set; }
    }

    public class TiffHeader
    {
        public Endianness ByteOrder { get; set; }
        public long OffsetToZerothIFD { get; set; }
    }

    public class IFDHeader
    {
        public uint FieldsCount { get; set; }
        public List<byte> FieldsData { get; set; }
        public List<IFDField> IFDFields { get; set; }
        public uint OffsetTo1stIFD { get; set; }
    }
}
