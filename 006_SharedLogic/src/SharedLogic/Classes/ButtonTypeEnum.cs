/*
 * Identifies the three button slots of a dialog, numbered from one.
 */
namespace SharedLogic.Classes
{
	public enum ButtonTypeEnum
	{
		Button1 = 1,
		Button2 = 2,
		Button3 = 3,
	}
}
