/*
 * Describes a dialog to show: title, message, alert type, up to three buttons, optional text or
 * secure input, and auto-dismiss settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SharedLogic.Enums;

namespace SharedLogic.Classes
{
	public class DisplayDialogRequest
	{
		public DisplayDialogRequest()
		{
			// By default only Button1 is visible, labelled Ok and acting as cancel. Cancel and
			// Skip stay hidden because Visible defaults to false.
			Button1 = new ButtonItem
			{
				Title = "Ok",
				Visible = true,
				IsCancel = true,
				Type = ButtonTypeEnum.Button1
			};

			Button2 = new ButtonItem
			{
				Title = "Cancel",
				Type = ButtonTypeEnum.Button2
			};

			Button3 = new ButtonItem
			{
				Title = "Skip",
				Type = ButtonTypeEnum.Button3
			};
		}

		public string Title { get; set; }
		public string Message { get; set; }
		public AlertTypeEnum AlertType { get; set; }
		public ButtonItem Button1 { get; set; }
		public ButtonItem Button2 { get; set; }
		public ButtonItem Button3 { get; set; }
		public bool IsTextArea { get; set; }
		public bool IsSecureTextField { get; set; }
		public bool IsModal { get; set; }
		public string DefaultText { get; set; }
		public bool IsTextAndSecure { get; set; }
		public ButtonTypeEnum AutoDismissButtonResponse { get; set; } = ButtonTypeEnum.Button1;
		public Func<Task<bool>> ShouldAutoDismissFn { get; set; }
		public int ShouldAutoDismissIntervalInSeconds { get; set; }
		/// <summary>
		/// Builds a new list on every read, in the order Button1, Button2, Button3. Adding to or
		/// removing from the list does not change the request.
		/// </summary>
		public List<ButtonItem> Buttons
		{
			get =>
				new List<ButtonItem>
				{
					Button1,
					Button2,
					Button3
				};
		}
	}
}
