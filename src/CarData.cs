using UnityEngine;

/// <summary>
/// One car of the car list: its garage and race prefab name, shown name, paints and decals.
/// </summary>
public class CarData
{
	public string name;
	public string displayName;
	public Sprite carSprite;
	public Color[] paintColors;
	public Color[] specularColors;
	public DecalData[] decals;
	public Color[] decalsColors;
}
