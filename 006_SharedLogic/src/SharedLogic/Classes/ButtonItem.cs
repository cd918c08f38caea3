/*
 * One dialog button's caption, visibility, cancel role and slot.
 */
using System;

namespace SharedLogic.Classes
{
	public class ButtonItem
	{
		public string Title { get; set; }
		public bool Visible { get; set; }
		public bool IsCancel { get; set; }
		public ButtonTypeEnum Type { get; set; }
	}
}
