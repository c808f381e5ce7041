/*
 * Keeps a list of avatar textures that other components add to, and returns the one whose name
 * matches a user id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
public class AvatarsCache : MonoBehaviour
{
	#region Singleton
	private static AvatarsCache _Instance;
	public static AvatarsCache Instance
	{
		get{ return _Instance; }
	}

	private void Awake()
	{
		// Only the first instance to wake becomes the shared one; later instances leave it
		// unchanged.
		if(_Instance == null)
		{
			_Instance = this;
		}
	}
	#endregion

	[SerializeField]
	private List<Texture2D> _Avatars;

	public void AddAvatar(Texture2D tex)
	{
		if(tex == null){ return;}

		if(_Avatars.Find(a => a.name == tex.name) == null)
		{
			_Avatars.Add(tex);
		}
	}

	public Texture2D GetAvatar(string userId)
	{
		return _Avatars.FirstOrDefault(a => a.name == userId);
	}
}
