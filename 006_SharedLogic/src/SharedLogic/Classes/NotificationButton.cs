/*
 * A notification button's caption and the action run on click.
 */
using System;

namespace SharedLogic.Classes
{
	public class NotificationButton
	{
		public string Title { get; set; }
		public Action OnClick { get; set; }
	}
}
