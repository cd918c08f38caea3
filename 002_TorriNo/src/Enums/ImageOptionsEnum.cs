/*
 * Single-bit image option flags for bitwise combination; the bits from 0x400 through 0x20000000
 * are not used by any member.
 */
namespace TorriNo.Enums
{
    public enum ImageOptionsEnum
    {
        IO_NODUPLICATES   = 0x00000001,
        IO_DOWNSAMPLE     = 0x00000002,
        IO_CONVERTTOCMYK  = 0x00000004,
        IO_OUTPUTPDFA     = 0x00000008,
        IO_XMPMETADATA    = 0x00000010,
        IO_OUTPUTPDFA8    = 0x00000020,
        IO_NOPRECOMPRESSED = 0x00000040,
        IO_OUTPUTPDFX1    = 0x00000080,
        IO_OUTPUTPDFX3    = 0x00000100,
        IO_COMPRESSJBIG2  = 0x00000200,
        IO_ENABLEEPS      = 0x40000000,
        /// <summary>
        /// The unchecked cast wraps 0x80000000 to int.MinValue, which is the sign bit.
        /// </summary>
        IO_SIMPOSTSCRIPT  = unchecked((int)0x80000000),
    }
}
