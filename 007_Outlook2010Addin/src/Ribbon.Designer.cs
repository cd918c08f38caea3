using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Microsoft.Office.Tools.Ribbon;
using Office = Microsoft.Office.Core;
using UtopiaWindowsDesktopClientShared;
using UtopiaWindowsDesktopClientShared.Utilities;

namespace Outlook2010Addin
{
    public partial class Ribbon : RibbonBase
    {
        private void btnSendTo_Click(object sender, RibbonControlEventArgs e)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.Explorer explorer = GetCurrentExplorer();
                Microsoft.Office.Interop.Outlook.MailItem doc = this.GetSelectedEmail(explorer);
                if (doc is null) return;

                string docName = UtopiaWindowsDesktopClientShared.Utilities.FileNameUtilities.RemoveInvalidFileChars(doc.Subject ?? string.Empty);
                if (string.IsNullOrEmpty(docName))
                {
                    docName = "Zenvivo Mail Message";
                }

                if (string.IsNullOrEmpty(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH))
                    return;
                SendToZenvivo(doc, docName);
            } catch (Exception ex)
            {
                string aMessage = $"Could not send the document to Zenvivo Desktop Client.";
                Serilog.Log.Fatal(ex, aMessage);
                System.Windows.Forms.MessageBox.Show(aMessage, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
        }

        private void SendToZenvivo(Microsoft.Office.Interop.Outlook.MailItem doc, string docName)
        {
            string aDestFileName = Path.Combine(SharedWindowsClientGlobals.ZENVIVO_CLIENT_IMPORT_FOLDER_PATH, docName + FILE_EXTENSION);
            string aTempFile = SaveToTempDoc(doc);

            if (File.Exists(aDestFileName))
                File.Delete(aDestFileName);

            File.Copy(aTempFile, aDestFileName);
            File.Delete(aTempFile);

            ZenvivoWindowsCommunicationUtilities.StartStoreProcess();
        }

        private Microsoft.Office.Interop.Outlook.MailItem GetSelectedEmail(Microsoft.Office.Interop.Outlook.Explorer explorer)
        {
            if (explorer.Selection.Count < 1)
            {
                System.Windows.Forms.MessageBox.Show("Please select an email to store.", "Zenvivo Desktop Client Outlook Add-in");
                return null;
            }

            return explorer.Selection[1] as Microsoft.Office.Interop.Outlook.MailItem;
        }

        private Microsoft.Office.Interop.Outlook.Explorer GetCurrentExplorer()
        {
            Microsoft.Office.Interop.Outlook.Explorer explorer = Globals.ThisAddIn.Application.ActiveExplorer();

            if (explorer == null)
            {
                throw new Exception("No active explorer detected.");
            }
            return explorer;
        }
        private string SaveToTempDoc(Microsoft.Office.Interop.Outlook.MailItem doc)
        {
            string aPath = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
            object aDocTypeIndex = Type.Missing;

            doc.SaveAs(aPath, aDocTypeIndex);
            return aPath;
        }

        public Ribbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tab1 = this.Factory.CreateRibbonTab();
            this.group1 = this.Factory.CreateRibbonGroup();
            this.btnSendTo = this.Factory.CreateRibbonButton();
            this.tab1.SuspendLayout();
            this.group1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tab1
            // 
            this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tab1.ControlId.OfficeId = "TabMail";
            this.tab1.Groups.Add(this.group1);
            this.tab1.Label = "TabMail";
            this.tab1.Name = "tab1";
            // 
            // group1
            // 
            this.group1.Items.Add(this.btnSendTo);
            this.group1.Label = "Zenvivo";
            this.group1.Name = "group1";
            // 
            // btnSendTo
            // 
            this.btnSendTo.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
            this.btnSendTo.Description = "Saves the current email to sybeLix Online";
            this.btnSendTo.Image = Outlook2010AddIn.Properties.Resources.btn_icon;
            this.btnSendTo.Label = "Send to Zenvivo";
            this.btnSendTo.Name = "btnSendTo";
            this.btnSendTo.ShowImage = true;
            this.btnSendTo.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSendTo_Click);
            // 
            // Ribbon
            // 
            this.Name = "Ribbon";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tab1);
            this.tab1.ResumeLayout(false);
            this.tab1.PerformLayout();
            this.group1.ResumeLayout(false);
            this.group1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        // Outlook's SaveAs with no type given writes the mail in its own .msg format.
        private const string FILE_EXTENSION = ".msg";

        private System.ComponentModel.IContainer components = null;
        internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup group1;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSendTo;
    }
}
