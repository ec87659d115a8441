/*
 * Maps each IFDFieldElementType to the bytes in one element; a field's data size is Count times
 * that width. For example, Make with Count 19 takes 19 bytes, and one RATIONAL takes 8. The tests
 * find both stored at an offset rather than inline.
 */
using System.Collections.Generic;
using AldeTo.Fx.FileTags.Common;

namespace AldeTo.Fx.FileTags.Tiff
{
    public class IFDTagType
    {
        public int BytesLength { get; set; }
    }

    /// <summary>
    /// Bytes taken by one element of each TIFF field type.
    /// </summary>
    public class IFDTagTypesDictionary : Dictionary<IFDFieldElementType, IFDTagType>
    {
        /// <summary>
        /// All eight enum members get an entry, so any listed type resolves. A type code outside
        /// the enum, such as 6, has no key, and the indexer throws KeyNotFoundException.
        /// </summary>
        public IFDTagTypesDictionary()
        {
            Add(IFDFieldElementType.Byte, new IFDTagType { BytesLength = 1 });
            Add(IFDFieldElementType.String, new IFDTagType { BytesLength = 1 });
            Add(IFDFieldElementType.UShort, new IFDTagType { BytesLength = 2 });
            Add(IFDFieldElementType.ULong, new IFDTagType { BytesLength = 4 });
            Add(IFDFieldElementType.Rational, new IFDTagType { BytesLength = 8 });
            Add(IFDFieldElementType.Undefined, new IFDTagType { BytesLength = 1 });
            Add(IFDFieldElementType.SLong, new IFDTagType { BytesLength = 4 });
            Add(IFDFieldElementType.SRational, new IFDTagType { BytesLength = 8 });
        }
    }
}
