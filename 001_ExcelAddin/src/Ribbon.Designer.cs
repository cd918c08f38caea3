namespace ExcelAddin
{
	partial class Ribbon : Microsoft.Office.Tools.Ribbon.RibbonBase
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.DesignTime.Columbia.Tools.OnIdleRibbonCodeGenerator", "15.0.0.0")]
		public Ribbon()
			: base(Globals.Factory.GetRibbonFactory())
		{
			this.InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerNonUserCode()]
		[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.DesignTime.Columbia.Tools.OnIdleRibbonCodeGenerator", "15.0.0.0")]
		private void InitializeComponent()
		{
		    this.tab1 = this.Factory.CreateRibbonTab();
		    this.ZenvivoGroup = this.Factory.CreateRibbonGroup();
		    this.btnSendTo = this.Factory.CreateRibbonButton();
		    this.tab1.SuspendLayout();
		    this.ZenvivoGroup.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // tab1
		    // 
		    this.tab1.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
		    this.tab1.ControlId.OfficeId = "TabHome";
		    this.tab1.Groups.Add(this.ZenvivoGroup);
		    this.tab1.Label = "TabHome";
		    this.tab1.Name = "tab1";
		    // 
		    // ZenvivoGroup
		    // 
		    this.ZenvivoGroup.Items.Add(this.btnSendTo);
		    this.ZenvivoGroup.Label = "Zenvivo";
		    this.ZenvivoGroup.Name = "ZenvivoGroup";
		    // 
		    // btnSendTo
		    // 
		    this.btnSendTo.ControlSize = Microsoft.Office.Core.RibbonControlSize.RibbonControlSizeLarge;
		    this.btnSendTo.Description = "Saves the current workbook to sybeLix Online";
		    this.btnSendTo.Image = global::ExcelAddin.Properties.Resources.btn_icon1;
		    this.btnSendTo.Label = "Send to Zenvivo";
		    this.btnSendTo.Name = "btnSendTo";
		    this.btnSendTo.ShowImage = true;
		    this.btnSendTo.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btnSendTo_Click);
		    // 
		    // Ribbon
		    // 
		    this.Name = "Ribbon";
		    this.RibbonType = "Microsoft.Excel.Workbook";
		    this.Tabs.Add(this.tab1);
		    this.tab1.ResumeLayout(false);
		    this.tab1.PerformLayout();
		    this.ZenvivoGroup.ResumeLayout(false);
		    this.ZenvivoGroup.PerformLayout();
		    this.ResumeLayout(false);

		}

		#endregion

		internal Microsoft.Office.Tools.Ribbon.RibbonTab tab1;
		internal Microsoft.Office.Tools.Ribbon.RibbonGroup ZenvivoGroup;
		internal Microsoft.Office.Tools.Ribbon.RibbonButton btnSendTo;
	}

	[System.Diagnostics.DebuggerNonUserCode()]
	[System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "17.0.0.0")]
	internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase
	{
		internal Ribbon Ribbon
		{
			get { return this.GetRibbon<Ribbon>(); }
		}

		internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory)
			: base(factory)
		{
		}
	}
}
