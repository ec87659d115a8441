namespace AldeTo.Fx.FileTags.Common
{
    /// <summary>
    /// TIFF 6.0 field types, by their codes.
    /// </summary>
    public enum IFDFieldElementType
    {
        Byte = 1,
        String = 2,
        UShort = 3,
        ULong = 4,
        Rational = 5,
        /// <summary>
        /// Codes 6, 8, 11 and 12 have no member here.
        /// </summary>
        Undefined = 7,
        SLong = 9,
        SRational = 10
    }
}
