using UnityEngine;

/// <summary>
/// Two-button popup; MenuController fills the texts and shows the normal or the sign-in button row.
/// </summary>
public class TwoButtonsPopupController : MonoBehaviour
{
	public TextMesh text;
	public TextMesh left;
	public TextMesh right;
	public GameObject normalButton;
	public GameObject gpsButton;
}
