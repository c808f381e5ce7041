using Swrve.Messaging;

/// <summary>
/// Pauses the menu music while a Swrve in-app message is on screen.
/// </summary>
public class SwrveMessageListener : ISwrveMessageListener
{
	public void OnShow(string messageName)
	{
		SoundManager.instance.StopMenuMusic();
	}

	public void OnDismiss(string messageName)
	{
		SoundManager.instance.PlayMenuMusic();
	}
}
