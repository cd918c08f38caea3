namespace ExcelAddin.Properties
{
	/// <summary>
	/// The ribbon button's image. The art is missing: btn_icon1.png is a blank placeholder.
	/// </summary>
	internal static class Resources
	{
		internal static System.Drawing.Bitmap btn_icon1
		{
			get { return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("btn_icon1.png")); }
		}
	}
}
