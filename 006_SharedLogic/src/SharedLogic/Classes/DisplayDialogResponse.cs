/*
 * Immutable result of a dialog: the button pressed plus any entered text and password. With no
 * arguments it reports Button1 and nulls.
 */
using SharedLogic.Enums;

namespace SharedLogic.Classes
{
	public class DisplayDialogResponse
	{
		public DisplayDialogResponse(ButtonTypeEnum response = ButtonTypeEnum.Button1, string responseText = null, string passwordText = null)
		{
			Text = responseText;
			Password = passwordText;
			Response = response;
		}
		public string Text { get; private set;  }
		public string Password { get; private set; }
		public ButtonTypeEnum Response { get; private set; }
	}
}
