/*
 * Carries a downloaded file's name, extension, length and identifier together with a Stream
 * holding its content.
 */
using System.IO;

namespace BelsaVan.Classes
{
    public class DownloadResponse
    {
        public string FileName { get; set; }
        public string Extension { get; set; }
        public long ContentLength { get; set; }
        public Stream FileStream { get; set; }
        public string FileIdentifier { get; set; }
    }
}
