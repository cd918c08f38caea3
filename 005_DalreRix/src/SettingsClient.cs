/*
 * Numbers the settings keys starting at 2: DoPauseSmall is 2, ImageCompression is 14 and Count is
 * 15.
 */
namespace DalreRix
{
    public enum SettingsClient
    {
        DoPauseSmall = 2,
        DoPauseBig,
        PauseSmallTime,
        PauseBigTime,
        AutoRotateDocuments,
        ImageQuality,
        EnableDownSampling,
        EnableJBig2Compression,
        RemoveDuplicateImages,
        ConvertToCMYK,
        OutputPDFA,
        ImageResolution,
        ImageCompression,
        Count,
    };
}
