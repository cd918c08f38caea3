/*
 * Three image quality levels with the explicit values 3, 7 and 9.
 */
namespace TorriNo.Enums
{
    public enum ImageQualityEnum
    {
        LOW = 3,
        GOOD = 7,
        HIGH = 9,
    }
}
