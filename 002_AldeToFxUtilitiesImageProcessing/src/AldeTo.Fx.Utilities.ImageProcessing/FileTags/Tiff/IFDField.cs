/*
 * One parsed IFD entry. When IsOffset is set, ValueOffset counts from the TIFF header start, as
 * the tests check, and Text may be null.
 */
using AldeTo.Fx.FileTags.Common;
using AldeTo.Fx.FileTags.Exif;

namespace AldeTo.Fx.FileTags.Tiff
{
    public class IFDField
    {
        public TagCode TagId { get; set; }
        public IFDFieldElementType TypeId { get; set; }
        public uint Count { get; set; }
        public byte[] Value { get; set; }
        public uint ValueOffset { get; set; }
        public bool IsOffset { get; set; }
        public string Text { get; set; }
    }
}
