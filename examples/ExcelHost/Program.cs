// Example host for the Excel add-in, on the Office stand-in: it does Excel's part and no more.
// It loads the add-in as Excel does, opens the workbook given on the command line and clicks
// "Send to Zenvivo" on the ribbon.
using System;
using System.IO;
using Microsoft.Office.Tools;
using Excel = Microsoft.Office.Interop.Excel;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: ExcelHost.exe WORKBOOK");
			return 2;
		}
		var excel = new Excel.Application();
		var host = new AddInHost(excel);
		host.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ExcelAddin.dll"), "ExcelAddin.ThisAddIn");
		excel.Workbooks.Open(args[0]);
		foreach (string caption in host.Click("Send to Zenvivo"))
			Console.WriteLine("The add-in showed a message box: " + caption);
		return 0;
	}
}
