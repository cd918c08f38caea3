namespace ExcelAddin
{
	/// <summary>
	/// The class the host loads (the entry point the add-in's manifest names). Its startup hands
	/// itself and the host's factory to Globals, then gives the host the ribbon.
	/// </summary>
	public sealed class ThisAddIn : Microsoft.Office.Tools.AddInBase
	{
		internal Microsoft.Office.Interop.Excel.Application Application;

		public ThisAddIn(Microsoft.Office.Tools.Factory factory, System.IServiceProvider serviceProvider)
			: base(factory, serviceProvider)
		{
			Globals.Factory = factory;
		}

		protected override void Initialize()
		{
			this.Application = this.GetHostItem<Microsoft.Office.Interop.Excel.Application>();
			Globals.ThisAddIn = this;
		}

		protected override Microsoft.Office.Tools.Ribbon.IRibbonExtension[] CreateRibbonObjects()
		{
			return new Microsoft.Office.Tools.Ribbon.IRibbonExtension[] { new Ribbon() };
		}
	}

	internal static class Globals
	{
		private static ThisRibbonCollection _ThisRibbonCollection;

		internal static ThisAddIn ThisAddIn { get; set; }

		internal static Microsoft.Office.Tools.Factory Factory { get; set; }

		internal static ThisRibbonCollection Ribbons
		{
			get
			{
				if ((_ThisRibbonCollection == null))
				{
					_ThisRibbonCollection = new ThisRibbonCollection(Factory.GetRibbonFactory());
				}
				return _ThisRibbonCollection;
			}
		}
	}
}
