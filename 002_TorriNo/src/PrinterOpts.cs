/*
 * Option bits that reuse FileNameOptionsEnum values (for example NoPrompt 0x1 and ExportToJPEG
 * 0x10000000), listed out of numeric order; lExportToTIFF shares 0x20000000 with CCITTCompression.
 */
namespace TorriNo
{
    public enum PrinterOpts
    {
        sNoPrompt = 0x1, 
        sUseFileName = 0x2, 
        sBroadCast = 0x20,
        iConcat = 0x4, 
        sEmbedFonts = 0x10, 
        lExportToRtf = 0x8000000, 
        lExportToTIFF = 0x20000000, 
        JPEGExport = 0x10000000,
        FullEmbed = 0x200,  
        MultilingualSupport = 0x80, 
        JPegLevelMedium = 0x40000, 
        PrintWatermark = 0x40,
        SendToCreator = 0x2000000, 
        EmbedStandardFonts = 0x200000, 
        PostProcessing = 0x10000,
        ConvertHyperlinks = 0x100000, 
        AddIdNumber = 0x4000, 
        /// <summary>
        /// 0x3000 spans two bits, 0x1000 and 0x2000, and no other member here uses either one.
        /// </summary>
        AddDateTime = 0x3000, 
    }
}
