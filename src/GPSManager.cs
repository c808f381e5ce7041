/*
 * Wraps Google Play Games sign-in, score reporting, achievement reporting and a three-page weekly
 * leaderboard view. Opening a board first loads the six scores around the player. It then loads
 * either the top nine or the top three to put in front, resolves user names, and fills nine
 * LeaderboardUI fields through coroutines. Each page's rows are serialized into currentScores,
 * which serves repeat openings and is written to PlayerPrefs as "currentWeek" entries. Once the
 * stored reset time passes, those entries are copied to "lastWeek" entries, which the best-of-week
 * view shows. A busy flag, a request counter and an Invoke timeout keep overlapping loads from
 * mixing their rows.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Globalization;

public class GPSManager : MonoBehaviour
{
    /// <summary>
    /// The numeric values double as page indices 0 to 2 into currentScores, the PlayerPrefs keys
    /// and the LeaderboardUI pages; Current is replaced by the page last shown.
    /// </summary>
    public enum LeaderboardType { OneWay = 1, TwoWay = 0, Time = 2, Current = 3 };

    /// <summary>
    /// One leaderboard row. Only Name can change after construction; it is filled in once user
    /// profiles load.
    /// </summary>
    public class UserScore
    {
        private string _ID;
        public string ID { get { return _ID; } }
        private string _Name;
        public string Name { get { return _Name; } set { _Name = value; } }
        private int _Rank;
        public int Rank { get { return _Rank; } }
        private int _Score;
        public int Score { get { return _Score; } }

        public UserScore()
        {
            _ID = string.Empty;
            _Rank = 0;
            _Score = 0;
            _Name = string.Empty;
        }

        public UserScore(string id, int rank, int score)
        {
            _ID = id;
            _Rank = rank;
            _Score = score;
            _Name = string.Empty;
        }

        public UserScore(string id, string name, int rank, int score)
        {
            _ID = id;
            _Rank = rank;
            _Score = score;
            _Name = name;
        }
    }

    /// <summary>
    /// Each value maps to one achievement id in SetAchevment.
    /// </summary>
    public enum AchievmentType {Speed101, Speed120, Speed166, Speed185, Speed210,
                                Overtakes5, Overtakes20, Overtakes40, Overtakes60,
                                Points10, Points25, Points55, Points80, Points150, Points250, Points500, Points1000,
                                Overtakes15Speed130, Overtakes35Speed130, Overtakes10Speed170,
                                Overtakes25Speed170, Overtakes5Speed210, Overtakes30Speed210
                               }

    /// <summary>
    /// Page index 0 to 2 of the board shown. NextLeaderboard and PreviousLeaderboard wrap it at
    /// both ends.
    /// </summary>
    int currentLeaderboardIndex;
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened GPSManager.
    /// </summary>
    public static GPSManager instance;
    public static string token;
    /// <summary>
    /// Seconds before LeaderboardTimeout gives up waiting on a service load.
    /// </summary>
    [SerializeField]float _TimeOut = 10;
    /// <summary>
    /// True while a board is loading. OpenLeaderboards, ShowLeaderboards, paging and
    /// UpdateBestOfWeek return early while it is set.
    /// </summary>
    bool _IsUpdatingLeaderboard;
    /// <summary>
    /// Bumped for each service load and each redraw from a string, so callbacks that captured an
    /// older number ignore their reply.
    /// </summary>
    int _Requests;
    /// <summary>
    /// Rank of the local player from the last player-centered load; it is -1 before any load.
    /// </summary>
    int playerRank = -1;
    /// <summary>
    /// Rows of the board being built or shown, in display order.
    /// </summary>
    List<UserScore> usersScores = new List<UserScore>();
    /// <summary>
    /// Per-page rows for this session, in the SaveUserScores format; an empty entry means the page
    /// has not been loaded yet.
    /// </summary>
    string[] currentScores = new string[3] { string.Empty, string.Empty, string.Empty };
    /// <summary>
    /// True for the live weekly view and false for the stored last-week view; paging stays in the
    /// same mode.
    /// </summary>
    bool _IsCurrentWeekShown = true;

    #region leaderboards
    /// <summary>
    /// Persists this session's rows and the next reset time when the app closes.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveLeaderboards();
    }

    /// <summary>
    /// Persists the session cache first, then empties it, so every page next loads from the
    /// service.
    /// </summary>
    public void ResetCache()
    {
        SaveLeaderboards();

        for (int i = 0; i < currentScores.Length; i++)
            currentScores[i] = string.Empty;
    }

    public void OpenLeaderboards(LeaderboardType leaderboardType = LeaderboardType.Current)
    {
        if (!IsLoggedIn())
            return;

        if (_IsUpdatingLeaderboard)
            return;

        _IsUpdatingLeaderboard = true;

        // Current is resolved before the index is overwritten, so it reopens the page last shown.
        if (leaderboardType == LeaderboardType.Current)
            leaderboardType = (LeaderboardType)currentLeaderboardIndex;

        string leaderboardID = GetLeaderboardID(leaderboardType);

        currentLeaderboardIndex = (int)leaderboardType;

        LeaderboardUI.instance.SelectPage(currentLeaderboardIndex);

        // A page loaded earlier this session is redrawn from its saved rows without a network
        // call, and RetrieveLeaderboard clears the busy flag.
        if (!string.IsNullOrEmpty(currentScores[currentLeaderboardIndex]))
        {
            RetrieveLeaderboard(currentScores[currentLeaderboardIndex]);

            return;
        }

        // The timeout is armed before the request; LoadUsers cancels it once the rows are drawn.
        Invoke("LeaderboardTimeout", _TimeOut);
        // The callbacks below capture this number to tell whether they are still the latest
        // request.
        int request = ++_Requests;

        usersScores.Clear();

        // The first query returns up to six weekly public scores centered on the local player.
        PlayGamesPlatform.Instance.LoadScores(leaderboardID,
                                                LeaderboardStart.PlayerCentered,
                                                6,
                                                LeaderboardCollection.Public,
                                                LeaderboardTimeSpan.Weekly,
                                                (data) =>
                                                {
                                                    // An invalid result returns without clearing the
                                                    // busy flag, so only the timeout unblocks the UI. A
                                                    // reply that arrives after a newer board was asked
                                                    // for (past the timeout) is dropped.
                                                    if (!data.Valid || request != _Requests)
                                                        return;

                                                    foreach(IScore item in data.Scores)
                                                    {
                                                        usersScores.Add(new UserScore(item.userID, item.rank, (int)item.value));
                                                    }

                                                    playerRank = data.PlayerScore.rank;

                                                    // A rank under 7 puts the player inside the top
                                                    // nine, so the window is dropped and the top nine
                                                    // replace it; for example, a player at rank 4 sees
                                                    // ranks 1 to 9.
                                                    if(playerRank < 7)
                                                    {
                                                        usersScores.Clear();

                                                        PlayGamesPlatform.Instance.LoadScores(leaderboardID,
                                                                                                LeaderboardStart.TopScores,
                                                                                                9,
                                                                                                LeaderboardCollection.Public,
                                                                                                LeaderboardTimeSpan.Weekly,
                                                                                                (topNine) =>
                                                                                                {
                                                                                                    if (!topNine.Valid || request != _Requests)
                                                                                                        return;
 
                                                                                                    foreach(IScore item in topNine.Scores)
                                                                                                    {
                                                                                                        usersScores.Add(new UserScore(item.userID, item.rank, (int)item.value));
                                                                                                    }

                                                                                                    LoadUsers();
                                                                                                });
                                                    }
                                                    else
                                                    {
                                                        // Otherwise the top three go in front of the six
                                                        // around the player, giving up to nine rows, for
                                                        // example ranks 1 to 3 followed by six rows near
                                                        // rank 20.
                                                        PlayGamesPlatform.Instance.LoadScores(leaderboardID,
                                                                                             LeaderboardStart.TopScores,
                                                                                             3,
                                                                                             LeaderboardCollection.Public,
                                                                                             LeaderboardTimeSpan.Weekly,
                                                                                             (topThree) =>
                                                                                             {
                                                                                                  if (!topThree.Valid || request != _Requests)
                                                                                                        return;

                                                                                                    // Reversed, then each inserted at index 0, so the
                                                                                                    // three keep their order at the head: rank 3 goes in
                                                                                                    // first, then 2, then 1.
                                                                                                    foreach(IScore item in topThree.Scores.Reverse())
                                                                                                    {
                                                                                                        usersScores.Insert( 0, new UserScore(item.userID, item.rank, (int)item.value));
                                                                                                    }

                                                                                                    LoadUsers();
                                                                                        });
                                                    }
                  
                                                });  
    }

    /// <summary>
    /// Resolves display names for the ids in usersScores and fills one UI field per returned
    /// profile, padding up to nine with placeholder rows. It then shows the board, clears the busy
    /// flag and timeout, and caches the rows for this page.
    /// </summary>
    void LoadUsers()
    {
        // With no rows, all nine fields become placeholders and no profile lookup is made.
        if(usersScores.Count == 0)
        {
            for (int i = 0; i < 9; i++ )
                StartCoroutine(UpdateField(i, "None", 0, 0));
            
            LeaderboardUI.instance.ShowContainer(true);

            _IsUpdatingLeaderboard = false;

            CancelInvoke("LeaderboardTimeout");

            return;
        }

        string[] ids = new string[usersScores.Count];

        for(int i = 0; i < usersScores.Count; i++)
        {
            ids[i] = usersScores[i].ID;
        }

        Social.LoadUsers(ids, (users) =>
                                {    
                                    
                                   for(int i = 0; i < users.Length; i++)
                                   {
                                       // Each profile is matched to row i by id rather than by its
                                       // position in the returned array.
                                       IUserProfile user = users.First(u => u.id == usersScores[i].ID);
                                       
                                       usersScores[i].Name = user.userName;

                                            StartCoroutine(UpdateField(i, user.userName, usersScores[i].Score, usersScores[i].Rank));
                                            StartCoroutine(WaitForAvatar(user, i));
                                    } 

                                   // Fields past the returned profiles are filled with "None" rows
                                   // of rank 0, which UpdateField treats as placeholders.
                                   if(users.Length < 9)
                                   {
                                        for (int i = users.Length; i < 9; i++ )
                                        StartCoroutine(UpdateField(i, "None", 0, 0));
                                    }

                                   LeaderboardUI.instance.ShowContainer(true);

                                   _IsUpdatingLeaderboard = false;

                                   CancelInvoke("LeaderboardTimeout");

                                   // Runs after the names are set, so the cached rows include
                                   // them.
                                   SaveUserScores();
                                    }); 
    }

    /// <summary>
    /// Runs through Invoke when no load finishes within _TimeOut. It frees the busy flag so another
    /// board can be asked for and shows the timeout state.
    /// </summary>
    void LeaderboardTimeout()
    {
        _IsUpdatingLeaderboard = false;
        LeaderboardUI.instance.ShowTimeout();
    }

    /// <summary>
    /// Format is "id;name;rank;score_" per row, e.g. "a1;BOB;4;120_". RetrieveLeaderboard splits on
    /// '_' then ';', so ids and names are escaped here (';' as %3B, '_' as %5F) and unescaped there.
    /// </summary>
    void SaveUserScores()
    {
        string scores = string.Empty;
            
        foreach (UserScore score in usersScores)
        {
            // EscapeDataString already turns ';' into %3B but leaves '_' alone, hence the extra
            // Replace; UnescapeDataString turns both back.
            scores += string.Format("{0};{1};{2};{3}_", Uri.EscapeDataString(score.ID).Replace("_", "%5F"), Uri.EscapeDataString(score.Name).Replace("_", "%5F"), score.Rank,score.Score);
        }

        // Saved under the current page, so reopening that page this session takes the cached path
        // in OpenLeaderboards.
        currentScores[currentLeaderboardIndex] = scores;
    }

    /// <summary>
    /// Uses AvatarsCache when it has the avatar. Otherwise it polls once per frame until the UI
    /// exists, the user is signed in and the profile image has loaded, then hands that image to the
    /// UI for field idx.
    /// </summary>
    IEnumerator WaitForAvatar(IUserProfile user,int idx)
    {
        Texture2D avatar = AvatarsCache.Instance.GetAvatar(user.id);

        if(avatar != null)
        {
            LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);

            yield break;
        }

        while (LeaderboardUI.instance == null
            || !Social.localUser.authenticated || user.image == null)
            yield return null;
       
        if (user.image != null)
        {
            avatar = user.image;

            LeaderboardUI.instance.AddAvatarToUpdate(idx, user.id, avatar);
        }
    }

    /// <summary>
    /// Waits for the UI, then for field index to be initialized, then for the end of the frame, and
    /// writes the upper-cased name, score and rank. Rank 0 marks a placeholder, which is unselected
    /// with its avatar hidden. Any other row is highlighted when its name matches the local user's
    /// name.
    /// </summary>
    IEnumerator UpdateField(int index, string userName, int score, int rank)
    {
       while(LeaderboardUI.instance == null)

           yield return null;

       while(!LeaderboardUI.instance.Field(index).IsInitialized)

           yield return null;

        yield return new WaitForEndOfFrame();
           
        LeaderboardUI.instance.Field(index).UpdateField(userName.ToUpper(), score, rank);

        if(rank == 0)
        {
            LeaderboardUI.instance.Field(index).Select(false);
            LeaderboardUI.instance.Field(index).HideAvatar();
        }

        else
        LeaderboardUI.instance.Field(index).Select(userName.Equals(Social.Active.localUser.userName));
    }

    #endregion

    /// <summary>
    /// Opens the platform's own achievements screen.
    /// </summary>
    public void OpenAchievments()
    {
        Social.ShowAchievementsUI();
    }

    /// <summary>
    /// Entry point for the live weekly view. When signed out it shows the reconnect screen instead.
    /// Otherwise it hides the container until the new rows are ready and opens the board.
    /// </summary>
    public void ShowLeaderboards(LeaderboardType type = LeaderboardType.Current)
    {
        if(!IsLoggedIn())
        {
            LeaderboardUI.instance.ShowReconnect();
            return;
        }

        if (_IsUpdatingLeaderboard)
            return;

        // Stops UpdateField and WaitForAvatar coroutines left from the previous page so they
        // cannot write into the fields of the new one.
        StopAllCoroutines();

        _IsCurrentWeekShown = true;

        LeaderboardUI.instance.ShowContainer(false);

        OpenLeaderboards(type);
    }

    /// <summary>
    /// Moves to the next page, wrapping from 2 to 0, and redraws it in the mode currently shown:
    /// live week or stored last week.
    /// </summary>
    public void NextLeaderboard()
    {
        if (_IsUpdatingLeaderboard)
            return;

        currentLeaderboardIndex++;

        if (currentLeaderboardIndex > 2)
            currentLeaderboardIndex = 0;

        if (_IsCurrentWeekShown)
            ShowLeaderboards();

        else RetrieveLeaderboards();

    }

    /// <summary>
    /// Moves to the previous page, wrapping from 0 to 2, and redraws it in the mode currently
    /// shown.
    /// </summary>
    public void PreviousLeaderboard()
    {
        if (_IsUpdatingLeaderboard)
            return;

        currentLeaderboardIndex--;

        if (currentLeaderboardIndex < 0)
            currentLeaderboardIndex = 2;

        if (_IsCurrentWeekShown)
            ShowLeaderboards();

        else RetrieveLeaderboards();
    }


    /// <summary>
    /// Reports value to the board for type. When the service answers, whether or not it succeeded,
    /// SaveLeaderboards runs again.
    /// </summary>
    public void SetLeaderboard(LeaderboardType type, long value)
    {
        string leaderboardId = GetLeaderboardID(type);

        Social.ReportScore(value, leaderboardId, success =>
        {
            SaveLeaderboards();
        });
        // The next board asks for the standings with this score, not the session's cache.
        ResetCache();
    }

    /// <summary>
    /// Switches to the stored last-week view for the current page.
    /// </summary>
    public void UpdateBestOfWeek()
    {
        if(!IsLoggedIn())
            return;

        if(_IsUpdatingLeaderboard)
            return;

        _IsCurrentWeekShown = false;

        RetrieveLeaderboards();
    }

    /// <summary>
    /// Redraws a page from a string in the SaveUserScores format instead of from the service.
    /// Bumping _Requests makes any service reply still pending drop itself. Avatars come only from
    /// AvatarsCache, which may return null for an uncached id.
    /// </summary>
    void RetrieveLeaderboard(string scoresPref)
    {
        _Requests++;
        usersScores.Clear();

        // RemoveEmptyEntries drops the empty piece after the trailing '_'; for example,
        // "a1;BOB;4;120_" gives one row, and an empty string gives none, so all nine fields become
        // placeholders.
        string[] scores = scoresPref.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

        foreach(string row in scores)
        {
            string[] fields = row.Split(new char[] {';'});

            // Each row must hold four fields with integer rank and score, or the indexing or
            // int.Parse throws.
            usersScores.Add(new UserScore(Uri.UnescapeDataString(fields[0]), Uri.UnescapeDataString(fields[1]), int.Parse(fields[2]), int.Parse(fields[3])));
        }

        for (int i = 0; i < usersScores.Count; i++)
        {
            StartCoroutine(UpdateField(i, usersScores[i].Name, usersScores[i].Score, usersScores[i].Rank));

            LeaderboardUI.instance.AddAvatarToUpdate(i, usersScores[i].ID, AvatarsCache.Instance.GetAvatar(usersScores[i].ID));
        }

        if (usersScores.Count < 9)
        {
            for (int i = usersScores.Count; i < 9; i++)
                StartCoroutine(UpdateField(i, "None", 0, 0));
        }

        LeaderboardUI.instance.ShowContainer(true);

        // Clearing here also releases the flag OpenLeaderboards set before it took the cached
        // path.
        _IsUpdatingLeaderboard = false;
    }

    /// <summary>
    /// Shows the stored last-week board for a page, first rolling the current week into last week
    /// if the reset time has passed.
    /// </summary>
    public void RetrieveLeaderboards(LeaderboardType type = LeaderboardType.Current)
    {
        if (type == LeaderboardType.Current)
            type = (LeaderboardType)currentLeaderboardIndex;

        currentLeaderboardIndex = (int)type;

        // Stored in the invariant culture, so a change of the device's language reads it the same.
        // With nothing stored it yields MinValue, which skips the rollover.
        DateTime timeToReset = DateTime.Parse(PlayerPrefs.GetString("timeToReset", DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

        // A stored reset time in the past means the week has turned over, so every page's
        // currentWeek rows become its lastWeek rows.
        if (timeToReset > DateTime.MinValue && DateTime.Now > timeToReset)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetString("lastWeek" + i, PlayerPrefs.GetString("currentWeek" + i));
            }
        }

        // An empty string comes back when nothing is stored, and the page then shows nine
        // placeholders.
        string lastWeek = PlayerPrefs.GetString("lastWeek" + currentLeaderboardIndex, string.Empty);

        LeaderboardUI.instance.SelectPage(currentLeaderboardIndex);

        RetrieveLeaderboard(lastWeek);
    }

    /// <summary>
    /// Applies the same rollover, then writes each page's non-empty session rows over its
    /// currentWeek entry, then moves the next reset time forward.
    /// </summary>
    public void SaveLeaderboards()
    {
        DateTime timeToReset = DateTime.Parse(PlayerPrefs.GetString("timeToReset", DateTime.MinValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);

        // The rollover runs before the session rows are written, so lastWeek receives the previous
        // week's rows rather than this session's.
        if (timeToReset > DateTime.MinValue && DateTime.Now > timeToReset)
        {
            for (int i = 0; i < 3; i++)
            {
                PlayerPrefs.SetString("lastWeek" + i, PlayerPrefs.GetString("currentWeek" + i));
            }
        }

        for (int i = 0; i < 3; i++)
        {
            if (!string.IsNullOrEmpty(currentScores[i]))
                PlayerPrefs.SetString("currentWeek" + i, currentScores[i]);
        }

        // Rewritten on every save to now plus TimeManager's TimeToReset. For example, a save at
        // noon with 48 hours remaining sets the reset for noon two days later.
        PlayerPrefs.SetString("timeToReset", DateTime.Now.Add(TimeManager.instance.TimeToReset).ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Maps the enum value to its achievement id and reports progress of 100 with no callback; an
    /// unmatched value reports the empty id.
    /// </summary>
    public void SetAchevment(AchievmentType type)
    {
        string achievmentID = string.Empty;

        switch(type)
        {
            case AchievmentType.Speed101:
                achievmentID = "ACHIEVEMENT_ID_SPEED_101";
                break;
            case AchievmentType.Speed120:
                achievmentID = "ACHIEVEMENT_ID_SPEED_120";
                break;

            case AchievmentType.Speed166:
                achievmentID = "ACHIEVEMENT_ID_SPEED_166";
                break;

            case AchievmentType.Speed185:
                achievmentID = "ACHIEVEMENT_ID_SPEED_185";
                break;

            case AchievmentType.Speed210:
                achievmentID = "ACHIEVEMENT_ID_SPEED_210";
                break;

            case AchievmentType.Overtakes5:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_5";
                break;

            case AchievmentType.Overtakes20:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_20";
                break;

            case AchievmentType.Overtakes40:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_40";
                break;

            case AchievmentType.Overtakes60:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_60";
                break;
            case AchievmentType.Points10:
                achievmentID = "ACHIEVEMENT_ID_POINTS_10";
                break;

            case AchievmentType.Points25:
                achievmentID = "ACHIEVEMENT_ID_POINTS_25";
                break;

            case AchievmentType.Points55:
                achievmentID = "ACHIEVEMENT_ID_POINTS_55";
                break;

            case AchievmentType.Points80:
                achievmentID = "ACHIEVEMENT_ID_POINTS_80";
                break;

            case AchievmentType.Points150:
                achievmentID = "ACHIEVEMENT_ID_POINTS_150";
                break;

            case AchievmentType.Points250:
                achievmentID = "ACHIEVEMENT_ID_POINTS_250";
                break;

            case AchievmentType.Points500:
                achievmentID = "ACHIEVEMENT_ID_POINTS_500";
                break;

            case AchievmentType.Points1000:
                achievmentID = "ACHIEVEMENT_ID_POINTS_1000";
                break;

            case AchievmentType.Overtakes15Speed130:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_15_SPEED_130";
                break;


            case AchievmentType.Overtakes35Speed130:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_35_SPEED_130";
                break;


            case AchievmentType.Overtakes10Speed170:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_10_SPEED_170";
                break;

            case AchievmentType.Overtakes25Speed170:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_25_SPEED_170";
                break;


            case AchievmentType.Overtakes5Speed210:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_5_SPEED_210";
                break;

            case AchievmentType.Overtakes30Speed210:
                achievmentID = "ACHIEVEMENT_ID_OVERTAKES_30_SPEED_210";
                break;
        }

        Social.ReportProgress(achievmentID, 100, null);
    }

    /// <summary>
    /// Without a network connection it shows a popup whose button closes it and shows the reconnect
    /// screen, then returns. When signed out it authenticates. On success it can reopen the current
    /// board, and on failure it shows the reconnect screen. When already signed in, nothing
    /// happens.
    /// </summary>
    public void LogIn(bool refreshLeaderboard = false)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            string message = "PLEASE CHECK YOUR CONNECTION \nAND SIGN IN TO GAME SERVICES";

            if(MenuController.instance != null)
                MenuController.instance.ShowOneButtonPopup(message, "BACK", delegate { MenuController.instance.CloseOneButtonPopup(); LeaderboardUI.instance.ShowReconnect(); });

            return;
        }

        if (!Social.localUser.authenticated)
            Social.localUser.Authenticate((success) =>
                                            {
                                                if (success)
                                                {
                                                    if (refreshLeaderboard)
                                                    {
                                                        // The container is hidden before the load so the old
                                                        // rows are not shown while the board reloads.
                                                        LeaderboardUI.instance.ShowContainer(false);
                                                        OpenLeaderboards();
                                                    }
                                                }

                                                else
                                                {
                                                    if(LeaderboardUI.instance != null)
                                                    LeaderboardUI.instance.ShowReconnect();
                                                }
                                            });
    }

    public void LogOut()
    {
        PlayGamesPlatform.Instance.SignOut();
    }

    public bool IsLoggedIn()
    {
        return Social.localUser.authenticated;
    }

    /// <summary>
    /// Keeps this object across scene loads and activates Play Games, so the Social calls in this
    /// class go to that platform.
    /// </summary>
    void Awake()
    {
        instance = this;

        DontDestroyOnLoad(gameObject);

        PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Signs in at startup without refreshing a board.
    /// </summary>
    void Start()
    {       
        LogIn();
    }

    #region getters

    /// <summary>
    /// TwoWay, and any other value including Current, maps to the two-way board id.
    /// </summary>
    string GetLeaderboardID(LeaderboardType type)
    {
        if(type == LeaderboardType.Time)
            return "LEADERBOARD_ID_TIME";

        else if(type == LeaderboardType.OneWay)
            return "LEADERBOARD_ID_ONE_WAY";

        else
            return "LEADERBOARD_ID_TWO_WAY";
    }

    /// <summary>
    /// Casts the page index to the enum: 0 is TwoWay, 1 is OneWay and 2 is Time.
    /// </summary>
    string GetLeaderboardID(int index)
    {
        return GetLeaderboardID((LeaderboardType)index);
    }

    /// <summary>
    /// Lets callers tell the live weekly view from the stored last-week view.
    /// </summary>
    public bool IsCurrentWeekActive
    {
        get { return _IsCurrentWeekShown; }
    }
    #endregion
}
