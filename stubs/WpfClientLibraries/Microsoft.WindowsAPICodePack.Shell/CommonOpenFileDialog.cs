// Stand-in for Microsoft.WindowsAPICodePack.Shell: CommonOpenFileDialog with the members the Zenvivo
// WPF client uses, shown through the WinForms file and folder dialogs.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2
    }

    public class CommonOpenFileDialog : IDisposable
    {
        private readonly List<string> fileNames = new List<string>();

        public bool IsFolderPicker { get; set; }
        public bool Multiselect { get; set; }

        /// <summary>
        /// The chosen paths; empty until ShowDialog answers Ok.
        /// </summary>
        public IEnumerable<string> FileNames => fileNames;

        /// <summary>
        /// A folder picker chooses one folder (the WinForms dialog has no multiple selection).
        /// </summary>
        public CommonFileDialogResult ShowDialog()
        {
            fileNames.Clear();

            if (IsFolderPicker)
            {
                using (var dialog = new FolderBrowserDialog())
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    fileNames.Add(dialog.SelectedPath);
                }
            }
            else
            {
                using (var dialog = new OpenFileDialog { Multiselect = Multiselect })
                {
                    if (dialog.ShowDialog() != DialogResult.OK)
                    {
                        return CommonFileDialogResult.Cancel;
                    }
                    fileNames.AddRange(dialog.FileNames);
                }
            }

            return CommonFileDialogResult.Ok;
        }

        public void Dispose()
        {
        }
    }
}
