// Stand-in for Excel's object model (Microsoft.Office.Interop.Excel): only the members the add-in and
// the example host use. A workbook is a file on disk; the enum values are Excel's documented ones.
using System.IO;

namespace Microsoft.Office.Interop.Excel
{
	public enum XlFileFormat
	{
		xlCurrentPlatformText = -4158,
		xlCSV = 6,
		xlTemplate = 17,
		xlTextMac = 19,
		xlTextMSDOS = 21,
		xlCSVMac = 22,
		xlCSVWindows = 23,
		xlCSVMSDOS = 24,
		xlExcel5 = 39,
		xlUnicodeText = 42,
		xlHtml = 44,
		xlWebArchive = 45,
		xlExcel12 = 50,
		xlOpenXMLWorkbook = 51,
		xlOpenXMLWorkbookMacroEnabled = 52,
		xlOpenXMLTemplateMacroEnabled = 53,
		xlExcel8 = 56
	}

	public class Application
	{
		public Application()
		{
			Workbooks = new Workbooks(this);
		}

		public Workbooks Workbooks { get; }
		public Workbook ActiveWorkbook { get; internal set; }
		public XlFileFormat DefaultSaveFormat { get; set; } = XlFileFormat.xlOpenXMLWorkbook;
	}

	public class Workbooks
	{
		private readonly Application application;

		internal Workbooks(Application application)
		{
			this.application = application;
		}

		// Opening a workbook makes it the active one.
		public Workbook Open(string Filename)
		{
			if (!File.Exists(Filename))
				throw new FileNotFoundException("Workbook not found", Filename);
			application.ActiveWorkbook = new Workbook(Path.GetFullPath(Filename));
			return application.ActiveWorkbook;
		}
	}

	public class Workbook
	{
		internal Workbook(string fullName)
		{
			FullName = fullName;
		}

		public string FullName { get; }
		public string Name => Path.GetFileName(FullName);

		public void SaveCopyAs(object Filename)
		{
			File.Copy(FullName, (string)Filename, true);
		}
	}
}
