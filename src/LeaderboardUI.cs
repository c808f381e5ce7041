/*
 * Drives the leaderboard panel: other code queues row data and player avatars, and LateUpdate
 * copies them into the FieldUI rows, all queued rows each frame but only one avatar per frame. The
 * container, loader, reconnect and timeout objects are switched together by the Show* methods, and
 * Start begins on the loader until data arrives. Show toggles a vertical iTween slide of the whole
 * panel and keeps _Visible and the arrow rotation in step. The week tabs and the retry and
 * reconnect actions hand the actual fetching to GPSManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LeaderboardUI : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; later instances leave it pointing at the first one.
	/// </summary>
	public static LeaderboardUI instance;

	[SerializeField] private FieldUI[] _Fields;
	[SerializeField] private Sprite _ActivePage;
	[SerializeField] private Sprite _InactivePage;
	[SerializeField] private SpriteRenderer[] _Pages;

	[SerializeField] private GameObject[] _Tabs;
	[SerializeField] private string[] _Descriptions;

	[SerializeField] private GameObject _Container;
	[SerializeField] private GameObject _Reconnect;
	[SerializeField] private GameObject _Timeout;
	[SerializeField] private GameObject _Loader;
	[SerializeField] private GameObject _Blocker;

	[SerializeField] private PlayerProfile _PlayerProfile;
	[SerializeField] private TextMesh[] _WeekTabs;
	[SerializeField] private GameObject _WeekSelector;
	[SerializeField] private Color _ActiveWeekColor;
	[SerializeField] private Color _InactiveWeekColor;
	[SerializeField] private SpriteRenderer _ShowHideArrow;
	/// <summary>
	/// True from SlideIn until SlideOut; both return early on a repeated call, so a second tween is
	/// never started in the same direction.
	/// </summary>
	private bool _Visible;

	private class Avatar {
		public int Index;
		public string ID;
		public Texture2D Texture;
		public Avatar(int index, string id, Texture2D tex){
			Index = index;
			ID = id;
			Texture = tex;
		}
	}

	private class FieldToUpdate {
		public int Index;
		public string Name;
		public int Score;
		public int Rank;
		public bool Selected;
		public FieldToUpdate(int index, string name, int score, int rank, bool selected){
			Index = index;
			Name = name;
			Score = score;
			Rank = rank;
			Selected = selected;
		}
	}

	private List<Avatar> _Avatars = new List<Avatar>();
	private List<FieldToUpdate> _FieldsToUpdate = new List<FieldToUpdate>();

	private void Awake(){
		if(instance == null) instance = this;
	}

	private void Start(){
		// Starts on the loader with the container hidden; if the player is not logged in,
		// ShowReconnect then hides the loader again and shows the reconnect prompt.
		ShowContainer(false);
		if(!GPSManager.instance.IsLoggedIn()) ShowReconnect();
	}

	/// <summary>
	/// Applies every queued row, then at most one queued avatar per frame, oldest first, so a burst
	/// of downloads is spread over several frames.
	/// </summary>
	private void LateUpdate(){
		foreach(FieldToUpdate f in _FieldsToUpdate){
			Field(f.Index).UpdateField(f.Name, f.Score, f.Rank);
			Field(f.Index).Select(f.Selected);
		}
		_FieldsToUpdate.Clear();
		if(_Avatars.Count > 0){
			Avatar a = _Avatars[0];
			a.Texture.name = a.ID;
			Field(a.Index).UpdateAvatar(a.Texture);
			_Avatars.RemoveAt(0);
		}
	}

	public void AddAvatarToUpdate(int index, string userId, Texture2D tex){
		// Null textures are dropped, and a user ID that is still waiting in the queue is skipped;
		// once LateUpdate has applied and removed it, the same ID can be queued again.
		if(tex != null && _Avatars.Find(a => a.ID == userId) == null)
			_Avatars.Add(new Avatar(index, userId, tex));
	}

	public void AddFieldToUpdate(int index, string name, int score, int rank, bool select){
		_FieldsToUpdate.Add(new FieldToUpdate(index, name, score, rank, select));
	}

	public FieldUI Field(int index){
		return _Fields[index];
	}

	public void SelectPage(int index){
		StartCoroutine(SelectingPage(index));
	}

	public void ShowContainer(bool visible = true){
		_Container.SetActive(visible);
		_Loader.SetActive(!visible);
		_Reconnect.SetActive(false);
		_Timeout.SetActive(false);
	}
	public void ShowReconnect(){
		_Container.SetActive(false);
		_Loader.SetActive(false);
		_Reconnect.SetActive(true);
	}
	public void ShowTimeout(){
		_Container.SetActive(false);
		_Loader.SetActive(false);
		_Timeout.SetActive(true);
	}

	public void ShowPlayerProfile(){
		_PlayerProfile.gameObject.SetActive(true);
		_PlayerProfile.ShowProfile();
	}

	/// <summary>
	/// Ignored while the main menu pane is active; the blocker below is switched on as the panel
	/// slides in and off as it slides out.
	/// </summary>
	public void Show(){
		if(MenuController.instance.paneMainMenu.activeSelf) return;
		if(_Visible) SlideOut();
		else SlideIn();
		Block(_Visible);
	}

	public void SlideIn(float time = 1f){
		if(_Visible) return;
		Vector3 pos = transform.localPosition;
		// Jumps to y 800 and moves by -851, so the panel ends at y -51; SlideOut does the reverse,
		// from -51 up by 851 back to 800.
		pos.y = 800f;
		transform.localPosition = pos;
		iTween.MoveBy(gameObject, new Vector3(0f, -851f, 0f), time);
		_Visible = true;
		_ShowHideArrow.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
	}

	public void SlideOut(float time = 1f){
		if(!_Visible) return;
		Vector3 pos = transform.localPosition;
		pos.y = -51f;
		transform.localPosition = pos;
		iTween.MoveBy(gameObject, new Vector3(0f, 851f, 0f), time);
		_Visible = false;
		_ShowHideArrow.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
	}

	public void Block(bool active){
		_Blocker.SetActive(active);
	}

	void ShowCurrentWeek(){
		// Week tab 0 is the current week and tab 1 the previous one; the selector is moved onto
		// the chosen tab.
		_WeekSelector.transform.position = _WeekTabs[0].transform.position;
		_WeekTabs[0].color = _ActiveWeekColor;
		_WeekTabs[1].color = _InactiveWeekColor;

		GPSManager.instance.ShowLeaderboards(GPSManager.LeaderboardType.Current);
	}

	void ShowLastWeek(){
		_WeekSelector.transform.position = _WeekTabs[1].transform.position;
		_WeekTabs[1].color = _ActiveWeekColor;
		_WeekTabs[0].color = _InactiveWeekColor;
		
		UpdateBestOfWeek();
	}

	void UpdateBestOfWeek(){
		GPSManager.instance.UpdateBestOfWeek();
	}

	void Retry(){
		_Timeout.SetActive(false);
		// Returns to the loader while the current leaderboard is requested again.
		ShowContainer(false);
		GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Current);
	}

	void ReconnectToGPS(){
		ShowContainer(false);
		GPSManager.instance.LogIn(true);
	}

	private IEnumerator SelectingPage(int index){
		yield return new WaitForEndOfFrame();
		// Loops over _Pages but indexes _Tabs with the same i, so _Tabs needs at least as many
		// entries; an index outside the range leaves every tab hidden and every page inactive.
		for(int i = 0; i < _Pages.Length; i ++){
			_Tabs[i].SetActive(i == index);
			if(i == index) _Pages[i].sprite = _ActivePage;
			else _Pages[i].sprite = _InactivePage;
		}
	}
}
