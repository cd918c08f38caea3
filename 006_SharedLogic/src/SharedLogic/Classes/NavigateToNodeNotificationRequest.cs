/*
 * A notification whose click navigates to NodeId and then runs any extra action. Assigning OnClick
 * sets that extra action instead of replacing the navigation.
 */
using System;
using SharedLogic.Managers;

namespace SharedLogic.Classes
{
	class NavigateToNodeNotificationRequest: NotificationRequest
	{
		public string NodeId { get; set; }

		public Action AdditionalOnClickAction { get; set; }

		public override Action OnClick
		{
			get => () =>
			{
				NavigationManager.Instance.NavigateToNode(NodeId);
				AdditionalOnClickAction?.Invoke();
			} ;	
			set => AdditionalOnClickAction = value;
		}
	}
}
