using UnityEngine;

/// <summary>
/// One decal of a car; price 0 is free.
/// </summary>
public class DecalData
{
	public Sprite DecalIcon;
	public Texture DecalTexture;
	public int Price;
}
