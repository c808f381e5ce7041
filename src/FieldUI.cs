/*
 * Represents one leaderboard row. Awake finds its child objects by name and caches them. Callers
 * then fill in the name, score, rank and avatar and toggle the selection. A selected row turns its
 * name white and enables its collider. ShowPlayer opens the profile only while the selection is
 * shown. Shown avatars are also added to the shared cache.
 */
using UnityEngine;

public class FieldUI : MonoBehaviour
{
	[SerializeField]
	private Color[] _Colors;
	
	[SerializeField]
	private SpriteRenderer avatar_img;
	[SerializeField]
	private SpriteRenderer leader_img;
	[SerializeField]
	private TextMesh name_txt;
	[SerializeField]
	private TextMesh position_txt;
	[SerializeField]
	private GameObject selection;

	[SerializeField]
	private GameObject positionUp;
	[SerializeField]
	private GameObject positionDown;
	[SerializeField]
	private GameObject positionSame;

	private bool _Initialized;

	public bool IsInitialized{get{return _Initialized;}}

	private void Awake()
	{
		_Initialized = false;

		Init();
	}

	public void UpdateField(string playername, int score, int rank)
	{
		int len = score.ToString().Length;

		// The name and score digits share a 20-character budget: with a 4-digit score such as
		// 1234, a 22-letter name is cut to 16 letters plus "...".
		if(playername.Length + len > 20)
		{
			playername = playername.Substring(0, 20 - len) + "...";
		}

		position_txt.text = rank != 0? rank.ToString() : "-";
		// Ranks below 0 are clamped to 0 and ranks of 4 or more to 4, so those ranks share a
		// colour; _Colors needs at least five entries.
		leader_img.color = _Colors [Mathf.Clamp (rank, 0, 4)];
		name_txt.text = playername + (score > 0? " - " + score.ToString(): string.Empty);
	}

	public void Select(bool selected)
	{
		selection.SetActive (selected);
		GetComponent <BoxCollider>().enabled = selected;
		
		name_txt.color = selected? Color.white : new Color(0.88f,0.51f,0.07f);
	}

	public void UpdateAvatar(Texture2D image)
	{
		if(image != null)
		{
			avatar_img.enabled = true;
			avatar_img.sprite = Sprite.Create(image, new Rect(0,0,image.width, image.height), new Vector2(0.5f, 0.5f),2);

			AvatarsCache.Instance.AddAvatar(image);
		}
	}

	public void HideAvatar()
	{
		avatar_img.enabled = false;
	}

	public void ShowPlayer()
	{
		if(!selection.activeInHierarchy)
		{
			return;
		}

		LeaderboardUI.instance.ShowPlayerProfile();
	}

	private void Init()
	{
		avatar_img = transform.FindChild ("avatar_img").GetComponent <SpriteRenderer>();
		leader_img = transform.FindChild ("leader_img").GetComponent <SpriteRenderer>();
		name_txt = transform.FindChild ("name_txt").GetComponent <TextMesh>();
		position_txt = transform.FindChild ("position_txt").GetComponent <TextMesh>();
		selection = transform.FindChild ("selection").gameObject;

		positionUp = transform.FindChild ("position+").gameObject;
		positionDown = transform.FindChild ("position-").gameObject;
		positionSame = transform.FindChild ("position=").gameObject;

		_Initialized = true;
	}
}
