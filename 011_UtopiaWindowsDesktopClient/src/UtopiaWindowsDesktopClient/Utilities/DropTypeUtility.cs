/*
 * Sorts a WPF drag-and-drop IDataObject into a DropType, and encodes or decodes the id list that
 * marks an internal virtual drop. GetDropType checks in a fixed order: count-prefixed OemText ids,
 * then a FileGroupDescriptorW without FileDrop, then a single FileDrop path matching ~name.tmp,
 * then any FileDrop, and otherwise Uknown. The order matters because an internal drop also carries
 * FileDrop and would otherwise be read as a Windows drop.
 */
using SharedLogic.Classes;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace UtopiaWindowsDesktopClient.Utilities
{
    public class DropTypeUtility
    {
        public static DropType GetDropType(IDataObject dataObject)
        {
            if (IsInternalVirtualFileDrop(dataObject))
            {
                return DropType.InternalVirtual;
            }

            if (IsOutlookFileDrop(dataObject))
            {
                return DropType.Outlook;
            }

            if (IsInternalDrop(dataObject))
            {
                return DropType.Internal;
            }

            if (dataObject.GetDataPresent(DataFormats.FileDrop))
            {
                return DropType.Windows;
            }

            return DropType.Uknown;
        }

        /// <summary>
        /// Retrieves the list of drag/dropped files from the IDataObject  
        /// when the file is being dropped in Internal Virtual mode
        /// </summary>        
        public static List<string> GetInternalFileDropIds(IDataObject dataObject)
        {
            // Decodes "<count> <ids>", where count is the character length of the newline-joined
            // ids. For "6 a1\r\nb2", posn is 1 and count is 6, which fits in 8 - 1 - 1 = 6, so the
            // six characters after the space are taken and split into a1 and b2. Anything else
            // gives null.
            if (dataObject.GetDataPresent(DataFormats.OemText))
            {
                var dataItem = (string)dataObject.GetData(DataFormats.OemText);
                if (!string.IsNullOrEmpty(dataItem))
                {
                    var posn = dataItem.IndexOf(' ');
                    if (posn > 0)
                    {
                        var countText = dataItem.Substring(0, posn);
                        // Text that does not start with a count that fits is not a list of ids.
                        if (int.TryParse(countText, out var count) && count >= 0 && count <= dataItem.Length - posn - 1)
                        {
                            posn += 1;
                            dataItem = dataItem.Substring(posn, count);

                            // RemoveEmptyEntries drops the gaps between \r and \n. An empty
                            // payload from "0 " yields an empty list rather than null.
                            return dataItem.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries).ToList();
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Encodes the ids of drag/dropped nodes, prefixed with their length
        /// </summary>      
        public static byte[] GetInternalFileDropIds(List<NodeModel> models)
        {
            // Writes the format that GetInternalFileDropIds(IDataObject) reads: the ids joined by
            // Environment.NewLine, prefixed by the joined string's character count and a space.
            // Ids a1 and b2 give "6 a1\r\nb2", and no ids give "0 ". The text is encoded with
            // Encoding.Default.
            var ids = new List<string>();

            foreach (var node in models)
            {
                ids.Add(node.Id);
            }

            string output = string.Join(System.Environment.NewLine, ids.ToArray());
            output = output.Count() + " " + output;
            return Encoding.Default.GetBytes(output);
        }

        /// <summary>
        /// Requires at least one id, so a "0 " payload is not treated as an internal virtual drop.
        /// </summary>
        private static bool IsInternalVirtualFileDrop(IDataObject dataObject)
        {
            // GetInternalFileDropIds reads the OemText itself and gives null for anything else.
            var splitFiles = GetInternalFileDropIds(dataObject);
            return splitFiles != null && splitFiles.Count() > 0;
        }

        private static bool IsOutlookFileDrop(IDataObject dataObject)
        {
            // A file descriptor list with no real file paths is classed as an Outlook drop.
            return dataObject.GetDataPresent("FileGroupDescriptorW") && !dataObject.GetDataPresent(DataFormats.FileDrop);
        }

        private static bool IsInternalDrop(IDataObject dataObject)
        {
            var fileNames = GetFileNames(dataObject);
            return fileNames != null && IsInternalDropFromNames(fileNames);
        }

        private static List<string> GetFileNames(IDataObject dataObject)
        {
            if (dataObject.GetDataPresent(DataFormats.FileDrop, true))
            {
                string[] files = dataObject.GetData(DataFormats.FileDrop, true) as string[];

                if (files != null)
                {
                    return new List<string>(files);
                }
            }

            return null;
        }

        public static bool IsInternalDropFromNames(List<string> files)
        {
            bool result = false;

            if (files != null)
            {
                if (files.Count == 1)
                {
                    // Only a single dropped path can qualify, and the pattern may match anywhere
                    // in it. C:\Temp\~AB12.tmp matches, while two paths, or ~AB-12.tmp, do not.
                    System.Text.RegularExpressions.Regex r = new Regex(@"~[A-Z0-9a-z]*\.tmp");
                    result = r.IsMatch(files[0]);
                }
            }

            return result;
        }
    }
}
