/*
 * Handles the main-menu buttons for leaderboards, achievements and an external page. Each first
 * checks network reachability and shows a one-button popup when offline. When the player is not
 * signed in, leaderboards and achievements start a login and set a pending flag. Update polls that
 * flag every frame and opens the screen once login succeeds. Opening the external page sets a flag
 * that the next resume from pause turns into a one-time 1000 cash reward; the reward is stored in
 * PlayerPrefs so that Start hides the button on later runs.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour {

	public GameObject twitterButton;
	
	private bool showLeaderBoards = false;
	private bool showAchievments = false;
	
	private bool twitterShowed = false;
	
	void Start () {
		if ( PlayerPrefs.GetInt( "twitter", 0 ) == 1 ) {
			twitterButton.SetActive ( false );
		}
	}
	
	void LeaderBoards () 
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable ) 
		{
			string popupText = "NO INTERNET";
			MenuController.instance.ShowOneButtonPopup ( popupText, "BACK", MenuController.instance.CloseOneButtonPopup );
			return;
		}
		
		if(GPSManager.instance.IsLoggedIn()) 
		{
			GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Current);
		} 
		else
		{
			GPSManager.instance.LogIn(false);
			// Update opens the leaderboards as soon as IsLoggedIn turns true; the flag stays set
			// for as long as login has not completed.
			showLeaderBoards = true;
		}
	}
	
	void Achievments () 
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable ) 
		{
			string popupText = "NO INTERNET";
			MenuController.instance.ShowOneButtonPopup ( popupText, "BACK", MenuController.instance.CloseOneButtonPopup );
			return;
		}
		
		if(GPSManager.instance.IsLoggedIn()) 
		{
			GPSManager.instance.OpenAchievments();
		}
		else
		{
			GPSManager.instance.LogIn(false);
			showAchievments = true;
		}
	}
	
	void Rate()
	{	
	}
	
	void OnApplicationPause ( bool pauseStatus )
	{
		// Only a resume (pauseStatus false) after Twitter opened the page pays out, and clearing
		// twitterShowed stops a second payment on later resumes.
		if (!pauseStatus && twitterShowed) 
		{
			int amount = 1000;
			
			ShopManager.instance.CreditBalance ( amount, string.Empty, 0.0D );
			
			MenuController.instance.UpdateMoney();
			string popupText = "CONGRATULATIONS!\nYOU HAVE WON ";
			popupText += amount.ToString();
			popupText += " CASH";
			MenuController.instance.ShowOneButtonPopup( popupText, "BACK", MenuController.instance.CloseOneButtonPopup );
			
			PlayerPrefs.SetInt ( "twitter", 1 );
			twitterButton.SetActive ( false );
			twitterShowed = false;
		}
		
	}
	
	void Twitter () 
	{
		if ( Application.internetReachability == NetworkReachability.NotReachable ) 
		{
			string popupText = "NO INTERNET";
			MenuController.instance.ShowOneButtonPopup ( popupText, "BACK", MenuController.instance.CloseOneButtonPopup );
			return;
		}
		
		Application.OpenURL ("https://twitter.com/examplegamesstudio");
		twitterShowed = true;
	}
	
	void Update () {
		if (showLeaderBoards && GPSManager.instance.IsLoggedIn())
		{	
			showLeaderBoards = false;
			GPSManager.instance.OpenLeaderboards(GPSManager.LeaderboardType.Current);
		}

		if (showAchievments && GPSManager.instance.IsLoggedIn())
		{
			showAchievments = false;
			GPSManager.instance.OpenAchievments();
		}
	}
}
