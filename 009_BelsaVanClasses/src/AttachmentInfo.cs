/*
 * Holds what locates one attachment: its file identifier, node id, file name and encryption
 * version.
 */
using BelsaVan.Enums;

namespace BelsaVan.Classes
{
    public class AttachmentInfo
    {
        public string FileIdentitifer { get; set; }
        public long NodeID { get; set; }
        public string FileName { get; set; }
        public EncryptionVersionEnum EncryptionVersion { get; set; }
    }
}
