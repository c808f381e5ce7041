using UnityEngine;

/// <summary>
/// One-button popup; MenuController fills the texts.
/// </summary>
public class OneButtonPopupController : MonoBehaviour
{
	public TextMesh text;
	public TextMesh button;
}
