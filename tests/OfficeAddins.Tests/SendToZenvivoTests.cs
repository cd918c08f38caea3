/*
 * Clicks the add-in's send button in Excel and Outlook, hosted by the shared OfficeHosts fixture,
 * and checks what reaches the import folder. Excel cases check the copy's name: a workbook name
 * without an extension takes the extension of DefaultSaveFormat, while one that has an extension
 * keeps it. Outlook cases check the .msg name built from the subject. With nothing selected, only
 * a message box appears and no file is written.
 */
using System.IO;
using Xunit;
using Excel = Microsoft.Office.Interop.Excel;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeAddins.Tests
{
    // Each click ends in the add-in's own error message here: 004's StartStoreProcess needs WPF.
    [Collection("Office")]
    public class SendToZenvivoTests
    {
        private readonly OfficeHosts office;

        public SendToZenvivoTests(OfficeHosts office)
        {
            this.office = office;
        }

        [Theory]
        [InlineData("Book1", Excel.XlFileFormat.xlOpenXMLWorkbook, "Book1.xlsx")]
        [InlineData("Book1", Excel.XlFileFormat.xlCSVMac, "Book1.csv")]
        [InlineData("Book1", Excel.XlFileFormat.xlExcel8, "Book1.xls")]
        [InlineData("Budget.xls", Excel.XlFileFormat.xlOpenXMLWorkbook, "Budget.xls")]
        public void Excel_CopiesWorkbookWithExtensionOfDefaultSaveFormat(string workbookName, Excel.XlFileFormat format, string importName)
        {
            // Each case gets a folder named after its expected import name, so equal workbook
            // names don't clash; the content is that name, so the copy can be identified.
            string workbook = Path.Combine(Directory.CreateDirectory(Path.Combine(office.Folder, importName)).FullName, workbookName);
            File.WriteAllText(workbook, importName);
            // The save format is set before opening, and it alone decides the extension of a
            // workbook whose name lacks one.
            office.Excel.DefaultSaveFormat = format;
            office.Excel.Workbooks.Open(workbook);

            office.ExcelHost.Click("Send to Zenvivo");

            // The import folder must hold a file under the expected name with the workbook's
            // content.
            Assert.Equal(importName, File.ReadAllText(Path.Combine(office.ImportFolder, importName)));
        }

        [Theory]
        [InlineData("Minutes 3/4", "Minutes 3 4.msg")]
        [InlineData("", "Zenvivo Mail Message.msg")]
        public void Outlook_CopiesSelectedMailNamedFromSubject(string subject, string importName)
        {
            // From the cases: "/" in the subject becomes a space, and an empty subject falls back
            // to a fixed name.
            var mail = (Outlook.MailItem)office.Outlook.CreateItem(Outlook.OlItemType.olMailItem);
            mail.Subject = subject;
            mail.Body = "Body of " + importName;
            Outlook.Explorer explorer = office.Outlook.ActiveExplorer();
            explorer.ClearSelection();
            // The new mail is made the only selected item, so it is the one the click sends.
            explorer.AddToSelection(mail);

            office.OutlookHost.Click("Send to Zenvivo");

            // The saved message must contain the mail's body.
            Assert.Contains(mail.Body, File.ReadAllText(Path.Combine(office.ImportFolder, importName)));
        }

        [Fact]
        public void Outlook_NoSelection_AsksForAnEmailAndSendsNothing()
        {
            office.Outlook.ActiveExplorer().ClearSelection();
            string[] before = Directory.GetFiles(office.ImportFolder);

            // Click returns the captions of the message boxes shown during the click.
            var captions = office.OutlookHost.Click("Send to Zenvivo");

            // Exactly one message box, asking for an email, is shown.
            Assert.Equal(new[] { "Zenvivo Desktop Client Outlook Add-in" }, captions);
            // The import folder's file list is unchanged.
            Assert.Equal(before, Directory.GetFiles(office.ImportFolder));
        }
    }
}
