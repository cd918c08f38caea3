/*
 * Converts byte counts using binary units, where each step is 1024.
 */
namespace SharedLogic.Utilties
{
    public static class SizeUtilities
    {
        public const int Mbyte = 1048576;
        public const int Kbyte = 1024;
        public const int Gbyte = 1024 * 1024 * 1024;

        /// <summary>
        /// Divides by 1024 until the value is below 1024, stopping at TB, and formats with the
        /// culture's default fixed-point decimals. Examples: 500 gives "500.00 B", 1,536 gives
        /// "1.50 KB" and 1,048,576 gives "1.00 MB".
        /// </summary>
        public static string ToHumanReadable(long bytes)
        {
            if (bytes < Kbyte)
            {
                return string.Format("{0:F} B", bytes);
            }

            var kilobytes = bytes/(Kbyte * 1d);

            if (kilobytes < Kbyte)
            {
                return string.Format("{0:F} KB", kilobytes);
            }

            var megabytes = (kilobytes) / Kbyte;

            if (megabytes < Kbyte)
            {
                return string.Format("{0:F} MB", megabytes );
            }

            var gigabytes = (megabytes ) / Kbyte;

            if (gigabytes < Kbyte)
            {
                return string.Format("{0:F} GB", gigabytes);
            }

            var terabytes = (gigabytes) / Kbyte;

            return string.Format("{0:F} TB", terabytes);
        }

        /// <summary>
        /// Example: 1,610,612,736 bytes gives 1.5.
        /// </summary>
        public static double ConvertBytesToGigabytes(long bytes)
        {
           return (1d) * bytes / Gbyte;
        }

        /// <summary>
        /// The int Gbyte is widened to long before multiplying, so 2 gives 2,147,483,648 without
        /// overflow.
        /// </summary>
        public static long ConvertGigabytesToBytes(long gigabytes)
        {
            return gigabytes * Gbyte;
        }
    }
}
