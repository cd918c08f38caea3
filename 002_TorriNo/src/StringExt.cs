using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.ComponentModel;

namespace TorriNo
{
    public static class StringExt
    {

        /// <summary>
        /// Is the string not null and not empty
        /// </summary>
        public static bool IsNotNullOrEmpty(this string tString)
        {
            return !String.IsNullOrEmpty(tString);
        }

        /// <summary>
        /// Returns a specific string from the resources
        /// </summary>
        /// <param name="sID">the string to replace</param>
        /// <returns></returns>
        public static string GetStringFromResource(string sID)
        {
            // In the designer, without a running Application, or when the key is missing, the key
            // itself is returned.
            if (!DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                try
                {
                    if (Application.Current != null)
                    {
                        string sResource = Application.Current.TryFindResource(sID) as string;
                        // Resources hold a literal backslash-n, turned into a real newline here.
                        if (!string.IsNullOrEmpty(sResource))
                        {
                            //REPLACE THE /n's with carriage return/new lines
                            return sResource.Replace("\\n", "\n");
                        }
                    }
                }
                catch (ResourceReferenceKeyNotFoundException)
                {
                    //this can happen, don't throw exception
                }
                catch (Exception ex)
                {
                    DebugLogger.WriteExceptionWithComments(ex, "GetStringFromResource Application.Current");
                }
            }

            return sID;
        }

        /// <summary>
        /// Appends the extension provided by concatenating the strings if it doesn't already exist
        /// </summary>
        /// <param name="original">original string</param>
        /// <param name="extension">the extension to add to the end of the string</param>
        /// <returns></returns>
        public static string EnsureExtension(this string original, string extension)
        {
            // Case-insensitive, and the extension must include the dot: ("report", ".pdf") gives
            // "report.pdf", ("a.txt", ".pdf") gives "a.txt.pdf", ("a.PDF", ".pdf") is unchanged.
            if (Path.GetExtension(original).ToLower() != extension.ToLower())
            {
                return original + extension;
            } 
            return original;
        }

        public static bool IsExistingDirectoryPath(this string path)
        {
            try
            {
                return Directory.Exists(path);
            }
            catch (Exception)
            {
                return false;
            } 
        }

        public static bool IsExistingFilePath(this string path)
        {
            try
            {
                return File.Exists(path);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsFileLocked(this string filePath)
        {
            // Any failure to open for reading counts as locked, including a missing file or denied
            // access.
            try
            {
                File.OpenRead(filePath).Close();
            }
            catch (Exception)
            {
                return true;
            }
            return false;
        }


        public static string FormatRegistrationKey(this string key)
        {
            // server string has no dashes, account has dashes
            if ((key.Length == 16) && !Regex.IsMatch(key, @"\D")) // only digits and length correct
            {
                return Regex.Replace(key, @"(\d{4})(\d{4})(\d{4})(\d{4})", "$1-$2-$3-$4");
            }
            return key;
        }

        //check if the file is a zenvivo processed doc
        public static bool IsPrintedFile(this string fileName)
        {
           // Only the file name is tested and case matters: C:\x\ZenvivoDoc42.pdf and
           // ZenvivoDoc.pdf match, zenvivodoc1.pdf does not.
           return Regex.IsMatch(Path.GetFileName(fileName), @"^ZenvivoDoc[\d]*.pdf$");
        }


        // very very crude detection at the moment.  just uses the file extension.
        public static bool IsFile(this string test)
        {
            try
            {
                var extension = Path.GetExtension(test);
                // Any extension counts, e.g. "C:\my.folder" gives true; a path that Path rejects
                // gives false.
                if (!string.IsNullOrEmpty(extension))
                    return true;
            }
            catch (Exception)
            {
            }


            return false;
        }


        public static string ConvertToBase64(this string text)
        {
            return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(text));
        }

        public static string ConvertFromBase64(this string base64)
        {
            // Throws FormatException for input that is not valid Base64.
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        public static string ReplaceFirst(this string text, string search, string replace)
        {
            // Culture-sensitive search; only the first occurrence is replaced, and an empty search
            // puts replace at the start.
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
        }
    }
}
