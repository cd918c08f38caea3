// Stand-in for Office's shared types (office.dll, Microsoft.Office.Core): only what the add-ins use.
namespace Microsoft.Office.Core
{
	public enum RibbonControlSize
	{
		RibbonControlSizeRegular,
		RibbonControlSizeLarge
	}
}
