// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): only the members the add-in
// and the example host use. One explorer window; a mail item saves itself as plain text (subject
// and body as headers and text), not in Outlook's own .msg format.
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlItemType
	{
		olMailItem = 0
	}

	public class Application
	{
		private readonly Explorer explorer = new Explorer();

		public Explorer ActiveExplorer() => explorer;

		public object CreateItem(OlItemType ItemType) => new MailItem();
	}

	public class Explorer
	{
		public Selection Selection { get; } = new Selection();

		public void AddToSelection(object Item)
		{
			Selection.Items.Add(Item);
		}

		public void ClearSelection()
		{
			Selection.Items.Clear();
		}
	}

	public class Inspector
	{
	}

	public class Selection
	{
		internal List<object> Items { get; } = new List<object>();

		public int Count => Items.Count;

		// Outlook counts selected items from 1.
		public object this[object Index] => Items[(int)Index - 1];
	}

	public class MailItem
	{
		public string Subject { get; set; }
		public string Body { get; set; }

		public void SaveAs(string Path, object Type)
		{
			File.WriteAllText(Path, "Subject: " + Subject + "\r\n\r\n" + Body);
		}
	}
}
