namespace AldeTo.Fx.FileTags.Common
{
    /// <summary>
    /// TIFF byte order marks, as BitConverter.ToInt16 reads them: "II" and "MM".
    /// </summary>
    public enum Endianness
    {
        /// <summary>
        /// Both bytes of each mark are equal, so the value reads the same in either host order.
        /// </summary>
        LittleEndian = 0x4949,
        BigEndian = 0x4D4D
    }
}
