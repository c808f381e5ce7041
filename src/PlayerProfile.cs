/*
 * Fills the player profile screen: the stats come from PlayerPrefs and the nickname from the
 * social platform's local user. The avatar is loaded by a coroutine that waits until the user is
 * authenticated and has an image. ShowProfile runs the one-time setup on first use, redirects the
 * menu back action to HideProfile, and refreshes the stats on each call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SocialPlatforms;

public class PlayerProfile : MonoBehaviour {

	[SerializeField] private SpriteRenderer _Avatar;
	[SerializeField] private TextMesh _Nickname;
	[SerializeField] private TextMesh _OneWayScore;
	[SerializeField] private TextMesh _TwoWayScore;
	[SerializeField] private TextMesh _TimeScore;
	[SerializeField] private TextMesh _FreeRideScore;
	[SerializeField] private TextMesh _TotalDistance;
	[SerializeField] private TextMesh _HighestSpeed;
	[SerializeField] private TextMesh _HighestNearMiss;
	[SerializeField] private TextMesh _FavouriteCar;
	[SerializeField] private TextMesh _TotalCrashes;

	private Texture2D _UserImage;

	private bool _Initialized;

	private MenuController.EmptyDelegate previousBackAction;

	public void ShowProfile(){
		if(!_Initialized){
			Init();
		}
		previousBackAction = MenuController.instance.backAction;
		MenuController.instance.backAction = HideProfile;
		UpdateProfile();
	}

	private void Init(){
		_UserImage = Social.localUser.image;
		// Started even when an image is already available, because the sprite is only built inside
		// WaitForData.
		StartCoroutine("WaitForData");
		_Initialized = true;
	}

	private void UpdateProfile(){
		StartCoroutine("UpdatingProfile");
	}

	public void GetPlayerData () {
		// Starts another poll only when no image has been cached.
		if(_UserImage == null) {
			StartCoroutine("WaitForData");
		}
	}

	private IEnumerator WaitForData () {
		// Polls once per frame with no timeout.
		while(!Social.localUser.authenticated || Social.localUser.image == null) {
			yield return null;
		}
		_UserImage = Social.localUser.image;
		yield return new WaitForEndOfFrame();
		// Uses the whole image with a centred pivot at one pixel per unit.
		_Avatar.sprite = Sprite.Create(_UserImage, new Rect(0, 0, _UserImage.width, _UserImage.height), new Vector2(0.5f,0.5f), 1.0f);
	}

	private void HideProfile(){
		MenuController.instance.backAction = previousBackAction;
		gameObject.SetActive(false);
	}

	private IEnumerator UpdatingProfile(){
		yield return new WaitForEndOfFrame();
		_Nickname.text = Social.Active.localUser.userName;
		_OneWayScore.text = PlayerPrefs.GetInt("scoreOneWay", 0).ToString();
		_TwoWayScore.text = PlayerPrefs.GetInt("scoreTwoWay", 0).ToString();
		_TimeScore.text = PlayerPrefs.GetInt("scoreTime", 0).ToString();
		_FreeRideScore.text = PlayerPrefs.GetInt("scoreFreeRide", 0).ToString();
		_FavouriteCar.text = Global.FavouriteCarName;
		// Formatted to one decimal, so 12.34 becomes 12.3 km; missing keys read as 0.
		_TotalDistance.text = PlayerPrefs.GetFloat("distanceTravelled", 0f).ToString("0.0 km");
		_TotalCrashes.text = PlayerPrefs.GetInt("crashesTotal", 0).ToString();
		_HighestSpeed.text = PlayerPrefs.GetFloat("maxSpeed", 0f).ToString("0.0 km/h");
		_HighestNearMiss.text = PlayerPrefs.GetInt("nearMisses", 0).ToString();
	}

}
