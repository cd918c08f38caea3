/*
 * Sends the active workbook to the client import folder when the ribbon button is clicked. A copy
 * is saved to a temp file, copied into the import folder under the workbook's name with an
 * extension chosen from Excel's default save format, and then the store process is started. Any
 * failure is logged and shown to the user in an error box.
 */
using System;
using System.IO;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Tools.Ribbon;
using Serilog;
using System.Windows.Forms;
using UtopiaWindowsDesktopClientShared;
using UtopiaWindowsDesktopClientShared.Utilities;

namespace ExcelAddin
{
	public partial class Ribbon
	{
		private void btnSendTo_Click(object sender, RibbonControlEventArgs e)
		{
			try
			{
				var doc = Globals.ThisAddIn.Application.ActiveWorkbook;
				// With no workbook open, the click does nothing.
				if (doc == null) return;

				string path = SaveToTempDoc(doc);
				string defaultExtension = GetDefaultFileExtension();
				string tweakedDocName = FileNameUtilities.EnsureExtension(doc.Name, defaultExtension);
				string newPath = Path.Combine(
					SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH,
					tweakedDocName
				);
				// File.Copy without an overwrite flag throws when the target exists, so an earlier
				// file of the same name is removed first.
				if (File.Exists(newPath)) File.Delete(newPath);
				File.Copy(path, newPath);
				File.Delete(path);
				// Runs only after the file is in the import folder.
				ZenvivoWindowsCommunicationUtilities.StartStoreProcess();
			}
			catch (Exception exception)
			{
				string errorMessage = "Could not send the document to Zenvivo Desktop Client.";
				Log.Fatal(exception, errorMessage);
				MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private string SaveToTempDoc(Workbook doc)
		{
			// GetTempFileName returns a rooted path and creates an empty file there, so Combine
			// yields that path unchanged.
			string path = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
			doc.SaveCopyAs(path);
			return path;
		}

		private string GetDefaultFileExtension()
		{
			/*  Excel translates the flags associated with each file format
			  to file extensions per the logic at the following URL:
				https://docs.microsoft.com/en-us/office/vba/api/excel.xlfileformat  
			 */

			string extension = "";
			// The extension follows the application's default save format, not the workbook's own
			// format; xlOpenXMLWorkbookMacroEnabled gives ".xlsm".
			XlFileFormat format = Globals.ThisAddIn.Application.DefaultSaveFormat;
			switch (format)
			{
				case XlFileFormat.xlOpenXMLWorkbook:
					extension = ".xlsx";
					break;
				case XlFileFormat.xlOpenXMLWorkbookMacroEnabled:
					extension = ".xlsm";
					break;
				case XlFileFormat.xlExcel12:
					extension = ".xlsb";
					break;
				case XlFileFormat.xlWebArchive:
					extension = ".mht";
					break;
				case XlFileFormat.xlTemplate:
					extension = ".xlt";
					break;
				case XlFileFormat.xlOpenXMLTemplateMacroEnabled:
					extension = ".xltm";
					break;
				case XlFileFormat.xlHtml:
					extension = ".html";
					break;
				case XlFileFormat.xlCurrentPlatformText:
				case XlFileFormat.xlTextMac:
				case XlFileFormat.xlTextMSDOS:
				case XlFileFormat.xlUnicodeText:
					extension = ".txt";
					break;
				case XlFileFormat.xlExcel5:
				case XlFileFormat.xlExcel8:
					extension = ".xls";
					break;
				case XlFileFormat.xlCSV:
				case XlFileFormat.xlCSVMac:
				case XlFileFormat.xlCSVWindows:
				case XlFileFormat.xlCSVMSDOS:
					extension = ".csv";
					break;
				// Any format not listed falls back to ".xlsx".
				default:
					extension = ".xlsx";
					break;
			}
			return extension;
		}
	}
}
