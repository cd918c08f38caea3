// Example host for the Outlook add-in, on the Office stand-in: it does Outlook's part and no more.
// It loads the add-in as Outlook does, selects a mail made from the command line's subject and
// body (none: nothing selected) and clicks "Send to Zenvivo" on the ribbon.
using System;
using System.IO;
using Microsoft.Office.Tools;
using Outlook = Microsoft.Office.Interop.Outlook;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		var outlook = new Outlook.Application();
		var host = new AddInHost(outlook);
		host.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Outlook2010Addin.dll"), "Outlook2010Addin.ThisAddIn");
		if (args.Length > 0)
		{
			var mail = (Outlook.MailItem)outlook.CreateItem(Outlook.OlItemType.olMailItem);
			mail.Subject = args[0];
			mail.Body = args.Length > 1 ? args[1] : "";
			outlook.ActiveExplorer().AddToSelection(mail);
		}
		foreach (string caption in host.Click("Send to Zenvivo"))
			Console.WriteLine("The add-in showed a message box: " + caption);
		return 0;
	}
}
