/*
 * Compares measured totals against limits before an export. NodeDetails holds template names, a
 * size, a file count and a container count. NodeExportValidationInfo wraps those totals with two
 * maximums and derives two error flags from them on each read.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace BelsaVan.Classes
{
    public class NodeDetails
    {
        [JsonProperty("templateNames")]
        public IEnumerable<string> TemplateNames { get; set; }

        [JsonProperty("size")]
        public long Size { get; set; }

        [JsonProperty("fileCount")]
        public int FileCount { get; set; }

        [JsonProperty("containerCount")]
        public int ContainerCount { get; set; }

    }

    public class NodeExportValidationInfo
    {

        [JsonProperty("totalSizeCounts")]
        public NodeDetails TotalSizeCounts { get; set; }

        [JsonProperty("maxFileCount")]
        public int MaxFileCount { get; set; }

        [JsonProperty("maxTotalSize")]
        public long MaxTotalSize { get; set; }

        /// <summary>
        /// Has only a getter, so it is written to JSON but not read back from it. TotalSizeCounts
        /// must be set first; otherwise this getter dereferences null.
        /// </summary>
        [JsonProperty("fileCountError")]
        public bool FileCountError
        {
            get
            {
                // Strict comparison: with MaxFileCount 500, a FileCount of 500 is not an error and
                // 501 is.
                return TotalSizeCounts.FileCount > MaxFileCount;
            }
        }

        [JsonProperty("sizeError")]
        public bool SizeError
        {
            get
            {
                // Same rule as the file count: a Size equal to MaxTotalSize passes, and one unit
                // more sets the flag.
                return TotalSizeCounts.Size > MaxTotalSize;
            }
        }
    }
}
