using Swrve.Messaging;

/// <summary>
/// Custom buttons of Swrve in-app messages: "shop" opens the shop, "garage" the garage.
/// </summary>
public class SwrveButtonListener : ISwrveCustomButtonListener
{
	public void OnAction(string customAction)
	{
		if (MenuController.instance == null)
		{
			return;
		}
		if (customAction == "shop")
		{
			MenuController.instance.OpenShop();
		}
		else if (customAction == "garage")
		{
			MenuController.instance.OpenGarage();
		}
	}
}
