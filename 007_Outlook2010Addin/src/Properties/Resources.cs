namespace Outlook2010AddIn.Properties
{
    /// <summary>
    /// The ribbon button's image. The art is missing: btn_icon.png is a blank placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static System.Drawing.Bitmap btn_icon
        {
            get { return new System.Drawing.Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("btn_icon.png")); }
        }
    }
}
