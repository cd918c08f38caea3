/*
 * Handles Chromium file-open requests that allow several files by showing a WinForms
 * OpenFileDialog, and reports the chosen paths back through the CEF callback. Before the paths are
 * handed on, each one is registered with FileIdentifiersStorageManager. Any other dialog mode is
 * left to the browser's default handling.
 */
using CefSharp;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace UtopiaWindowsDesktopClient.Classes
{
    public class FileOpenDialogHandler : IDialogHandler
    {
        string OpenFileDialogError = "FileOpenDialogHandler Error";

        /// <summary>
        /// Returning false tells CefSharp this handler did not take the request, so the built-in
        /// dialog appears for single-file, folder and save modes.
        /// </summary>
        public bool OnFileDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, CefFileDialogMode mode, string title, string defaultFilePath, List<string> acceptFilters, IFileDialogCallback callback)
        {
            if (mode == CefFileDialogMode.OpenMultiple)
            {
                OpenFileDialog ofd = new OpenFileDialog() { Multiselect = true };

                // Filter needs "description|pattern" pairs and throws on a malformed string. The
                // accepted extensions or MIME types make one pair; a MIME type allows any file. A
                // bad filter is logged and the defaults are kept.
                try
                {
                    ofd.Title = !string.IsNullOrEmpty(title) ? title : ofd.Title;
                    ofd.FileName = !string.IsNullOrEmpty(defaultFilePath) ? defaultFilePath : ofd.FileName;
                    ofd.Filter = acceptFilters != null && acceptFilters.Count > 0 ? String.Join(";", acceptFilters) + "|" + String.Join(";", acceptFilters.Select(f => f.StartsWith(".") ? "*" + f : "*.*")) : ofd.Filter;
                }
                catch (Exception e)
                {
                    Log.Error(e, OpenFileDialogError);
                }

                //show dialog
                DialogResult result = ofd.ShowDialog();
                // On OK, each selected path is stored before Continue passes the full list to the
                // page. Any other result cancels the request so the page is not left waiting.
                if (result == DialogResult.OK)
                {
                    foreach (String str in ofd.FileNames)
                    {
                        FileIdentifiersStorageManager.Instance.Add(str);
                    }
                    callback.Continue(ofd.FileNames.ToList());
                }
                else
                {
                    callback.Cancel();
                }
                ofd.Dispose();
                // True is returned in both branches because the callback has already been answered
                // either way.
                return true;
            } 
            return false;
        }
    }
}
