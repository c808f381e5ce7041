/// <summary>
/// The starter pack's tap area: opens the pack popup, which is inactive until then.
/// </summary>
public class PackPopupOpener : Touchable
{
	public PackPopupController popup;

	public override void OnTouchUp()
	{
		popup.Show();
	}
}
