/*
 * Post-processes one printed file named on the command line, then hands it off and ends the
 * application. ProcessPrintJob rebuilds the path into the filePath field. For a PDF, it optionally
 * waits for more PDFs in the same folder, merges them into the first, and optimizes and bookmarks
 * the result in place. Any file type then goes to CheckAndMoveFinalPdfToTeldarix, which moves the
 * file at filePath into the client import folder under a free name. After a successful move it
 * starts the store process and shuts down. TimerDialog, when set, is called with the long pause in
 * seconds.
 */
using CDIntfEx;
using TorriNo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using UtopiaWindowsDesktopClientShared;
using UtopiaWindowsDesktopClientShared.Utilities;

namespace DalreRix
{
    internal class PrintManagerCode
    {
        /// <summary>
        /// ProcessPrintJob builds this path, and CheckAndMoveFinalPdfToTeldarix moves the file it
        /// names.
        /// </summary>
        private string filePath = string.Empty;

        public Action<int> TimerDialog { get; set; }

        public void ProcessPrintJob(string[] args)
        {
            // gets the print job, processing if needed.
            foreach (string s in args)
            {
                if (s == "/NODEL")
                    continue;
                if (s == "/ORIGINAL")
                    continue;

                // Arguments other than the two switches are rejoined with single spaces,
                // rebuilding a path that was split at its spaces. For example, "C:\Out", "My",
                // "Job.pdf", "/NODEL" gives "C:\Out My Job.pdf".
                if (filePath == string.Empty)
                    filePath = s;
                else
                    filePath = filePath + " " + s;
            }

            FileInfo printedFile = new FileInfo(filePath);
            if (printedFile.Extension.ToLower() == ".pdf")
            {
                DirectoryInfo dir = printedFile.Directory;

                List<FileInfo> filesTracked = new List<FileInfo>();
                filesTracked.Add(printedFile);
                // Only PDFs created at or after the original count as part of the same job.
                DateTime fstart = printedFile.CreationTime;

                bool doBigWaite = ClientSettings.Instance.DoPauseBig;
                bool doSmallWaite = ClientSettings.Instance.DoPauseSmall;
                // Both settings are in seconds. PauseSmallTime 5 gives 5000 ms sleeps, and
                // PauseBigTime 30 gives 30000 ms, which is passed back to TimerDialog as 30.
                int gaps = ClientSettings.Instance.PauseSmallTime * 1000;
                int first = ClientSettings.Instance.PauseBigTime * 1000;

                bool bGetOut;
                // The small wait sleeps and rescans until one scan finds nothing new. The big wait
                // shows the timer, rescans once, and if that scan found files it repeats the whole
                // cycle with the small wait forced on. With both waits off, no scan happens and
                // only the original is used.
                do
                {
                    bGetOut = false;
                    if (doSmallWaite)
                    {
                        do
                        {
                            Thread.Sleep(gaps);
                        } while (getAnyNewFiles(dir, fstart, ref filesTracked));
                    }


                    if (doBigWaite)
                    {
                        if (this.TimerDialog != null)
                        {
                            this.TimerDialog(first / 1000);
                        }

                        if (getAnyNewFiles(dir, fstart, ref filesTracked))
                        {
                            bGetOut = true;
                            doSmallWaite = true;
                        }
                    }
                } while (bGetOut);

                // The first tracked file is the original and is also the merge target. A failed
                // merge ends the job, leaving every print job in the printer's folder.
                if (filesTracked.Count > 1)
                {
                    if (!ConcatenateFiles(filePath, filesTracked))
                        return;
                }

                // When a merge happened, this works on the merged file, because the merge saved
                // over filePath.
                EnhancePdf(filePath);
            }

            // A file that could not be moved is not handed to the client.
            if (!CheckAndMoveFinalPdfToTeldarix(printedFile))
                return;

            ZenvivoWindowsCommunicationUtilities.StartStoreProcess();

            ShutdownApp();
        }

        private bool CheckAndMoveFinalPdfToTeldarix(FileInfo finfo)
        {
            try
            {
                var destinationPath = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH, finfo.Name);

                EnsureDestinationDirectoryExists(destinationPath);

                destinationPath = GetAvailableFileDestination(destinationPath);

                if (File.Exists(destinationPath))
                {
                    File.Delete(destinationPath); 
                }

                File.Move(filePath, destinationPath);
                return true;
            }
            catch (Exception ex)
            {
                // Logs and shuts down; the false result stops ProcessPrintJob before the store
                // process starts.
                DebugLogger.WriteExceptionWithComments(ex, "Error while trying to move pdf to online folder.");
                ShutdownApp();
                return false;
            }
        }

        private static void EnsureDestinationDirectoryExists(string destinationPath)
        {
            FileInfo finfo = new FileInfo(destinationPath);
            var destinationDirectory = finfo.Directory;
            if (!Directory.Exists(destinationDirectory.FullName))
            {
                Directory.CreateDirectory(destinationDirectory.FullName);
            }
        }

        private static string GetAvailableFileDestination(string destinationPath)
        {
            if (!File.Exists(destinationPath))
            {
                return destinationPath;
            }

            // Tries numbered names from 1 upward. If report.pdf and report (1).pdf both exist, the
            // result is report (2).pdf.
            var fileIdentifier = 1;
            var suggestedFileDestination = GetSuggestedFileDestination(destinationPath, fileIdentifier);
            while (File.Exists(suggestedFileDestination))
            {
                fileIdentifier++;
                suggestedFileDestination = GetSuggestedFileDestination(destinationPath, fileIdentifier);
            }

            return suggestedFileDestination;
        }

        private static string GetSuggestedFileDestination(string baseDestinationPath, int fileIdentifier)
        {
            return Path.Combine(Path.GetDirectoryName(baseDestinationPath), $"{Path.GetFileNameWithoutExtension(baseDestinationPath)} ({fileIdentifier}){Path.GetExtension(baseDestinationPath)}");
        }

        private bool ConcatenateFiles(string filePath, List<FileInfo> filesTracked)
        {
            try
            {
                CDIntfEx.Document tempdoc = new DocumentClass();
                tempdoc.SetLicenseKey("sybeLix", "YOUR-PDF-LICENSE-KEY");
                tempdoc.Open(filePath);

                // Index 0 is the file already opened as the base, so appending starts at 1. The
                // order follows the list, which follows GetFiles and is not sorted by time.
                for (int idx = 1; idx < filesTracked.Count; idx++)
                {
                    tempdoc.Append(filesTracked[idx].FullName);
                }

                // Saves over the original path, so later steps find the merged document there.
                tempdoc.Save(filePath);
                return true;
            }
            catch (Exception ex)
            {
                DebugLogger.WriteExceptionWithComments(ex, "Error while trying to concatenate pdfs");
                ShutdownApp();
                return false;
            }
        }

        private void EnhancePdf(string filePath)
        {
            try
            {
                CDIntfEx.Document tempdoc = new DocumentClass();
                tempdoc.SetLicenseKey("sybeLix", "YOUR-PDF-LICENSE-KEY");
                tempdoc.Open(filePath);
                tempdoc.Optimize(AmyuniResources.LINE_OPTIMIZATION);
                SetBookmarks(tempdoc);
                tempdoc.Save(filePath);
            }
            catch (Exception ex)
            {
                DebugLogger.WriteExceptionWithComments(ex, "Error while trying to enhance pdf");
                ShutdownApp();
            }
        }

        private void SetBookmarks(Document document)
        {
            var bookMarkDepth = 0;
            var pageCount = document.PageCount();
            // Page count picks the depth: 25 or more pages gives High, 10 to 24 Medium, 3 to 9
            // Low, and fewer than 3 keeps 0. A 12-page file gets Medium.
            if (pageCount >= 25)
            {
                bookMarkDepth = (int)BookMarkDepth.High;
            }
            else if (pageCount >= 10)
            {
                bookMarkDepth = (int)BookMarkDepth.Medium;
            }
            else if (pageCount >= 3)
            {
                bookMarkDepth = (int)BookMarkDepth.Low;
            }

            document.AutoBookmarks(bookMarkDepth, "", 1);
        }

        private bool getAnyNewFiles(DirectoryInfo workingDir, DateTime fileCreationTime, ref List<FileInfo> filesTracked)
        {
            bool filefound = false;
            var files = workingDir.GetFiles();
            List<FileInfo> pdfs = new List<FileInfo>(files);
            // The extension test ignores case. The original matches the time test too, but is
            // skipped below because it is already tracked.
            var pdflist = pdfs.FindAll(f => { return f.Extension.ToLower() == ".pdf" && f.CreationTime >= fileCreationTime; });
            foreach (var file in pdflist)
            {
                // Matching on full path keeps repeated scans from adding a file twice, so the
                // result is true only when a file not seen before appears.
                if (!filesTracked.Exists(o => o.FullName == file.FullName))
                {
                    filefound = true;
                    filesTracked.Add(file);
                }
            }
            return filefound;
        }

        private static void ShutdownApp()
        {
            // Application.Current is null when no WPF Application exists, so the call is skipped
            // then.
            if (Application.Current != null)
            {
                Application.Current.Shutdown();
            }
        }
    }
}
