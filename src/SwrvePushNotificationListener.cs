using System.Collections.Generic;
using Swrve;

/// <summary>
/// A push notification that opened the game with an "action" of "shop" or "garage" opens that pane
/// once the main menu is up (MenuController.fromPushAction).
/// </summary>
public class SwrvePushNotificationListener : ISwrvePushNotificationListener
{
	public void OnNotificationReceived(Dictionary<string, object> notification)
	{
	}

	public void OnOpenedFromPushNotification(Dictionary<string, object> notification)
	{
		object action;
		if (!notification.TryGetValue("action", out action))
		{
			return;
		}
		if ((string)action == "shop")
		{
			MenuController.fromPushAction = () => MenuController.instance.OpenShop();
		}
		else if ((string)action == "garage")
		{
			MenuController.fromPushAction = () => MenuController.instance.OpenGarage();
		}
	}
}
