/*
 * Bit values for file and output options, meant to be combined with bitwise OR; most members are
 * one bit, but a few equal unions of other members.
 */
namespace TorriNo.Enums
{
    public enum FileNameOptionsEnum
    {
        NoPrompt =            0x00000001,
        UseFileName =         0x00000002,
        Concatenate =         0x00000004,
        DisableCompression =  0x00000008,
        EmbedFonts =          0x00000010,
        BroadcastMessages =   0x00000020,
        PrintWatermark =      0x00000040,
        MultilingualSupport = 0x00000080,
        EncryptDocument =     0x00000100,
        FullEmbed =           0x00000200,
        UseTcpIpServer =      0x00000400,

        SendByEmail =         0x00000800, 
        ConfirmOverwrite =    0x00001000, 
        AppendExisting =      0x00002000, 
        /// <summary>
        /// 0x3000 is ConfirmOverwrite | AppendExisting, so any mask with both of those bits also
        /// matches AddDateTime when tested with (mask &amp; AddDateTime) == AddDateTime.
        /// </summary>
        AddDateTime =         0x00003000,
        AddIdNumber =         0x00004000,
        LinearizeForWeb =     0x00008000,	

        PostProcessing =      0x00010000,

        QualityLevelLow =     0x00020000,
        QualityLevelMedium =  0x00040000,
        /// <summary>
        /// 0x60000 is QualityLevelLow | QualityLevelMedium combined.
        /// </summary>
        QualityLevelHigh =    0x00060000,
    
        Colors2GrayScale =    0x00080000,

        ConvertHyperlinks =   0x00100000,

        EmbedStandardFonts =  0x00200000,
        EmbedLicensedFonts =  0x00400000,
        Color256Compression = 0x00800000,
        Jpeg2000Compression = 0x01000000,
        SendToCreator =       0x02000000,
        ExportToHTML =        0x04000000,
        ExportToRTF =         0x08000000,
        ExportToJPEG =        0x10000000,
        
        CCITTCompression   =  0x20000000, 
        
        EncryptDocument128 =  0x40000000,
        /// <summary>
        /// 0x40000100 is EncryptDocument128 | EncryptDocument combined.
        /// </summary>
        EncryptDocument256 =  0x40000100,

        /// <summary>
        /// 0x80000000 is outside the int range, so the unchecked cast wraps it to the sign bit,
        /// int.MinValue (-2147483648).
        /// </summary>
        AutoImageCompression= unchecked((int)0x80000000)
    }
}
