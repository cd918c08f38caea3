/*
 * Image compression choices numbered 0 to 3 in order, not bit flags.
 */
namespace TorriNo.Enums
{
    public enum ImageCompressionEnum
    {
        None,
        Bit256ColorCompression,
        JPEGCompression,
        JPEG2000Compression
    }
}
