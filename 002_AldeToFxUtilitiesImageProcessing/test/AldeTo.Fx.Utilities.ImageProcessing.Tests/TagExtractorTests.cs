/*
 * xUnit tests that run both tag extractors against small JPEG files in the Data folder. They check
 * the order and text of IFD0 fields in both byte orders, and how offsets are counted. They also
 * check reading while another handle holds the file, the full-width reads of GetValue, and the
 * lookup of single tags. Finally, they check the error for a JPEG without APP1 and EXIF tag
 * filling.
 */
using System;
using System.IO;
using System.Linq;
using AldeTo.Fx.FileTags.Common;
using AldeTo.Fx.FileTags.Exif;
using AldeTo.Fx.FileTags.Tiff;
using Xunit;

namespace AldeTo.Fx.Utilities.ImageProcessing.Tests
{
    // Data/exif-ii.jpg: SOI, then an Exif APP1 segment in "II" order whose IFD0 holds ImageWidth (LONG 16),
    // Make "AldeTo Test Camera", Model "Model X-100", Orientation (SHORT 6), XResolution (RATIONAL 72/1)
    // and Software "v1"; the TIFF header starts at byte 12. Data/plain.jpg has no APP1 segment.
    [Collection("Test images")]
    public class TiffTagExtractorTests
    {
        /// <summary>
        /// The path is taken from the test output directory, so the Data images must be copied
        /// there with the build.
        /// </summary>
        internal static readonly string ExifJpeg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "exif-ii.jpg");

        [Fact]
        public void GetAllTiffTagsReadsIFD0()
        {
            var fields = TiffTagExtractor.GetAllTiffTags(ExifJpeg);

            // The fields come back in the order IFD0 stores them, so the indexes used below depend
            // on it.
            Assert.Equal(new[] { TagCode.ImageWidth, TagCode.Make, TagCode.Model, TagCode.Orientation, TagCode.XResolution, TagCode.Software },
                fields.Select(f => f.TagId).ToArray());
            Assert.Equal("16", fields[0].Text);
            Assert.Equal("6", fields[3].Text);
            // Short inline strings keep their trailing zero characters in Text, so callers must
            // compare with them or trim.
            Assert.Equal("v1\0\0", fields[5].Text);

            IFDField make = fields[1];
            Assert.Equal(IFDFieldElementType.String, make.TypeId);
            // A Count of 19 is 18 characters plus the closing zero. ValueOffset counts from the
            // TIFF header at byte 12, hence 12 plus the offset below.
            Assert.Equal(19u, make.Count);
            Assert.True(make.IsOffset);
            Assert.Equal("AldeTo Test Camera", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(ExifJpeg), 12 + (int)make.ValueOffset, 18));

            Assert.True(fields[4].IsOffset);
            Assert.Equal(IFDFieldElementType.Rational, fields[4].TypeId);
        }

        [Fact]
        public void GetAllTiffTagsReadsBigEndianApp1AtOddOffset()
        {
            // Data/exif-mm.jpg: a 5-byte comment after SOI, then an Exif APP1 segment in "MM" order.
            var fields = TiffTagExtractor.GetAllTiffTags(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "exif-mm.jpg"));

            // 70000 does not fit in 16 bits, so it proves a full 32-bit big-endian read.
            // ValueOffset stays relative to the TIFF header, so the 5-byte comment before APP1
            // does not enter the 62.
            Assert.Equal(new[] { "70000", null, "6", "v1\0\0" }, fields.Select(f => f.Text).ToArray());
            Assert.Equal(62u, fields[1].ValueOffset);
        }

        [Fact]
        public void LoadImageWhileAnotherReaderHoldsTheFile()
        {
            // This passes only if the extractor opens the file for reading with sharing that lets
            // the existing reader stay open.
            using (File.Open(ExifJpeg, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal(6, TiffTagExtractor.GetAllTiffTags(ExifJpeg).Count);
        }

        [Fact]
        public void GetValueReadsTheWholeWidthOfEachType()
        {
            // Bytes are built with BitConverter, so they follow the host byte order of the test
            // machine.
            byte[] rational = BitConverter.GetBytes(-70000).Concat(BitConverter.GetBytes(7)).ToArray();

            Assert.Equal((short)-2, BaseFileTagExtractor.GetValue<short>(BitConverter.GetBytes((short)-2)));
            Assert.Equal(4000000000u, BaseFileTagExtractor.GetValue<uint>(BitConverter.GetBytes(4000000000u)));
            Assert.Equal(-70000, BaseFileTagExtractor.GetValue<int>(BitConverter.GetBytes(-70000)));
            // A Rational reads its parts unsigned: -70000 as 32 bits becomes 4294967296 - 70000 =
            // 4294897296. GetSRationalValue keeps the sign, giving -70000 / 7 = -10000.
            Assert.Equal(4294897296L, BaseFileTagExtractor.GetValue<Rational>(rational).Numerator);
            Assert.Equal(-10000d, BaseFileTagExtractor.GetSRationalValue(rational).Value);
        }

        [Fact]
        public void GetTiffTagFindsOneFieldOrNull()
        {
            Assert.Equal(TagCode.Orientation, TiffTagExtractor.GetTiffTag(ExifJpeg, (int)TagCode.Orientation).TagId);
            // A tag that IFD0 lacks gives null, not an exception.
            Assert.Null(TiffTagExtractor.GetTiffTag(ExifJpeg, (int)TagCode.Artist));
        }

        [Fact]
        public void JpegWithoutApp1Throws()
        {
            // The exception type and exact message are what the example program catches and
            // prints.
            var e = Assert.Throws<InvalidDataException>(() => new TiffTagExtractor().LoadImage(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "plain.jpg")));
            Assert.Equal("APP1 Header is not present in the file data", e.Message);
        }
    }

    /// <summary>
    /// Sharing the "Test images" collection makes xUnit run this class and TiffTagExtractorTests
    /// one after another, not in parallel, on the same files.
    /// </summary>
    [Collection("Test images")]
    public class ExifTagExtractorTests
    {
        private static readonly string ExifJpeg = TiffTagExtractorTests.ExifJpeg;

        [Fact]
        public void LoadImageFillsOneTagPerCode()
        {
            var extractor = new ExifTagExtractor();
            extractor.LoadImage(ExifJpeg);

            // LoadImage adds one entry for every TagCode member, whether or not it is present, and
            // absent tags get the empty string.
            Assert.Equal(Enum.GetValues(typeof(TagCode)).Length, extractor.Tags.Count);
            Assert.Equal(0x010Fu, extractor.Tags[TagCode.Make].Id);
            Assert.Equal("AldeTo Test Camera", extractor.Tags[TagCode.Make].Value);
            Assert.Equal(string.Empty, extractor.Tags[TagCode.Artist].Value);
        }

        [Fact]
        public void GetExifTagReadsOneTag()
        {
            // The static GetExifTag loads the file itself and returns only the tag's text.
            Assert.Equal("Model X-100", ExifTagExtractor.GetExifTag(ExifJpeg, (int)TagCode.Model));
        }
    }
}
