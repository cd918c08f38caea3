/*
 * Resolution presets whose integer value is the resolution number itself, from 72 up to 1200.
 */
namespace TorriNo.Enums
{
    public enum ImageResolutionEnum
    {
        VeryLow = 72,
        Low = 150,
        Standard = 300,
        High = 600, 
        VeryHigh = 1200
    }
}
