/*
 * Wraps Facebook SDK calls for login, sharing a feed post, posting a screenshot, liking a page,
 * submitting a score and downloading the app's score list. Share, post and like store the caller's
 * result callback in PendingCallback. If the user is not logged in, they also store themselves in
 * ActionToFinish and start a login. LoginCallback then re-runs the stored action with the same
 * callback, or reports false. Outcomes reach the caller through FacebookDefaultHandler. Login and
 * leaderboard completion are also broadcast on the static OnLogIn and OnLeaderBoardsDownloaded
 * delegates. ForceUpdateScoreWithLeaderboards reads the player's stored score, submits it again,
 * and then fetches the leaderboard.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// Managers the Facebook functions.
/// - share application
/// - share socore
/// - connect to Facebook
/// - receive leaderboards
/// - upload score
/// </summary>
public class FacebookController : SingletonBehaviour<FacebookController>
{
	#region Inspector
	public bool showDebug;
    #endregion

	#region Life Cicle
	private static readonly string FBAppId = "YOUR_FACEBOOK_APP_ID";
    private bool isInit;
    /// <summary>
    /// Result callback for the current share, post or like request. Each new request overwrites it,
    /// so only the latest caller is told the outcome. It is set back to null after it is reported.
    /// </summary>
    private System.Action<bool> PendingCallback;
    /// <summary>
    /// Action to run once login succeeds. LoginCallback calls it with PendingCallback, which keeps
    /// the same caller.
    /// </summary>
    private System.Action<System.Action<bool>> ActionToFinish;

	[System.Serializable]
    public class FacebookPlayer
    {
        public string name;
        public string id;
		public int score;
		public bool isLocalPlayer;
    }
    #endregion

    #region Attributes
	public List<FacebookPlayer> leaderboardsList = new List<FacebookPlayer>();
    public bool leaderBoardsDownloaded;
    /// <summary>
    /// Set only by ForceUpdateScoreWithLeaderboards. After the next successful submission it
    /// triggers one leaderboard download and is cleared.
    /// </summary>
    bool shouldLoadLeaderBoardsUponScoreSubmission;
    bool downloadingLeaderboards;

    bool isLoggingIn;

    bool takingScreenshot;
    Texture2D screenshotTexture;

	/// <summary>
	/// Both delegates start as empty lambdas, so they can be invoked without a null check.
	/// </summary>
	public static System.Action<bool> OnLogIn = (bool succeeded) => { };

	public static System.Action OnLeaderBoardsDownloaded = () => { };

    public FacebookPlayer localPlayerStats;
    #endregion

    #region Unity lifecicle

    void Awake()
    {
        FB.Init(OnInitComplete, OnUnityHide);
    }

    void OnInitComplete()
    {
        if (showDebug) Debug.Log("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
        isInit = true;
    }
    #endregion

    public void DownloadPlayerPicture(string id, FacebookDelegate callback)
    {
        FB.API("/" + id + "/picture", HttpMethod.GET, callback);
    }

    /// <summary>
    /// callback for login.
    /// </summary>
    private void LoginCallback(FBResult result)
    {
        // Cleared before any branch, so every outcome lets LogIn start a new attempt.
        isLoggingIn = false;
        if (!string.IsNullOrEmpty(result.Error))
        {
            if (PendingCallback != null)
            {
                PendingCallback(false);
                PendingCallback = null;
            }
            ActionToFinish = null;

            if (showDebug) Debug.Log("Facebook Error Response:" + result.Error);
			OnLogIn(false);

        }
        else if (!FB.IsLoggedIn)
        {
            if (PendingCallback != null)
            {
                PendingCallback(false);
                PendingCallback = null;
            }
            ActionToFinish = null;
            if (showDebug) Debug.Log("Facebook: Login cancelled by Player");
			OnLogIn(false);
        }
        else
        {
            // The re-run action now sees FB.IsLoggedIn as true, so it takes its direct path. It
            // assigns PendingCallback to the same callback again. With no stored action, only
            // OnLogIn fires.
            if (ActionToFinish != null)
            {
                ActionToFinish(PendingCallback);
                ActionToFinish = null;
            }


            if (showDebug) Debug.Log("Facebook: Login was successful!");
			OnLogIn(true);
        }
    }
    #region SCORE
    public void ForceUpdateScoreWithLeaderboards()
    {
        shouldLoadLeaderBoardsUponScoreSubmission = true;
        // Reads the player's own score entry. ReciveScoreCallback submits it and, through the flag
        // set above, fetches leaderboards.
        FB.API("me/scores", HttpMethod.GET, ReciveScoreCallback);
    }

    private void ReciveScoreCallback(FBResult result)
    {
        // On error the chain stops here. The leaderboard flag stays set, so any later successful
        // SubmitScore still triggers one download.
        if (!string.IsNullOrEmpty(result.Error))
        {
            if (showDebug) Debug.Log("Facebook: callback error => " + result.Error);
            return;
        }

        // The player's own entry, if any, holds the score to submit again.
        List<object> entries = (List<object>)((Dictionary<string, object>)Json.Deserialize(result.Text))["data"];
        // MiniJSON returns numbers as long, so the value is unboxed as long and then narrowed. An
        // empty data list submits 0.
        int score = entries.Count > 0 ? (int)(long)((Dictionary<string, object>)entries[0])["score"] : 0;
        SubmitScore(score);
    }
    #endregion

    #region LOGIN

    public void LogIn()
    {
        // A second LogIn while one is running is ignored, so one login callback is pending at a
        // time.
        if (!isLoggingIn)
        {
            isLoggingIn = true;
            if (showDebug) Debug.Log("FB: login start");
            FB.Login("email,publish_actions", LoginCallback);
        }
    }
    #endregion

    private void OnUnityHide(bool isGameShow)
    {
    }

	public void ShareApplication(System.Action<bool> OnShareResult)
	{
		// The callback is stored before the login check, so both paths report to it.
		PendingCallback = OnShareResult;
        if (!FB.IsLoggedIn)
		{
            ActionToFinish = ShareApplication;
            if (showDebug) Debug.Log("FB: auto login from share start");
			LogIn();
		}
        else
        {
            if (showDebug) Debug.Log("Facebook: sharing application");
            // The feed result goes through FacebookDefaultHandler, which reports it to
            // PendingCallback.
            FB.Feed(
          string.Empty,
                "https://fanpage.example/game",
                "Hey, I`ve just finished playing Drift Zone. This game is awesome!!!",
                "C'mon! Drift with me!",
                "Drift Zone Game",
                "http://game.example/fb_share_baner.png", // image
           string.Empty,
           string.Empty,
             string.Empty,
                string.Empty,
                null,
                FacebookDefaultHandler);
        }
    }

    public void GetLeaderBoards()
    {
        // One download at a time.
        if (!downloadingLeaderboards)
        {
            downloadingLeaderboards = true;
            FB.API("/app/scores", HttpMethod.GET, LeaderBoardsCallback);
        }
    }

    private void LeaderBoardsCallback(FBResult result)
    {
        // Both flags are set and the list emptied even on error, so a failed download leaves an
        // empty list. In that case OnLeaderBoardsDownloaded is not raised.
        leaderBoardsDownloaded = true;
        downloadingLeaderboards = false;
        leaderboardsList.Clear();
        
        if (!string.IsNullOrEmpty(result.Error))
        {
            return;
        }

        var jsonData = Json.Deserialize(result.Text) as Dictionary<string, object>;
        List<object> entries = (List<object>)jsonData["data"];
        for (int i = 0; i < entries.Count; i++)
        {
            Dictionary<string, object> entry = (Dictionary<string, object>)entries[i];
            int score = (int)(long)entry["score"];
            Dictionary<string, object> user = (Dictionary<string, object>)entry["user"];
            string id = (string)user["id"];
            FacebookPlayer player = new FacebookPlayer();
            // The player's own entry goes to localPlayerStats instead of the list. If the player
            // has no entry, localPlayerStats keeps its earlier value.
            player.isLocalPlayer = FB.UserId.Equals(id);
            player.score = score;
            player.name = (string)user["name"];
            player.id = id;
            if (player.isLocalPlayer)
            {
                localPlayerStats = player;
            }
            else
            {
                leaderboardsList.Add(player);
            }
        }
        // Sorts highest first, e.g. scores 300, 500, 100 become 500, 300, 100.
        leaderboardsList.Sort((FacebookPlayer x, FacebookPlayer y) => { return y.score.CompareTo(x.score); });

		OnLeaderBoardsDownloaded();
    }
	#region SCORE SHARING
	
	
	/// <summary>
	/// Reports success or failure to PendingCallback once, then clears it so a later result cannot
	/// reach the same caller.
	/// </summary>
	private void FacebookDefaultHandler(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            if (showDebug) Debug.Log("Facebook: callback error => " + result.Error);
            if (PendingCallback != null)
            {
                PendingCallback(false);
            }
        }
        else
        {
            if (showDebug) Debug.Log("Facebook: Callback succeeded" + result.Text);
            if (PendingCallback != null)
            {
                PendingCallback(true);
            }
        }
        PendingCallback = null;
    }
	
	#endregion
	
	public void SubmitScore(int score)
	{
		// When not logged in, the score is dropped without any callback.
		if(FB.IsLoggedIn)
		{
			Dictionary<string, string> scoreQuery = new Dictionary<string, string>();
	        scoreQuery["score"] = score.ToString();
	        FB.API("me/scores", HttpMethod.POST, SubmitScoreCallback, scoreQuery);
		}
	}
    
	private void SubmitScoreCallback(FBResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            if (showDebug) Debug.Log("Facebook: callback error => " + result.Error);
        }
        else
        {
            if (showDebug) Debug.Log("Facebook: Submit score succeeded" + result.Text);
            // Only the forced path from ForceUpdateScoreWithLeaderboards leads on to a leaderboard
            // download.
            if (shouldLoadLeaderBoardsUponScoreSubmission)
            {
                shouldLoadLeaderBoardsUponScoreSubmission = false;
                GetLeaderBoards();
            }
        }
    }
	
	#region POST SCORE

    public void PostScore(System.Action<bool> OnPostScoreResult)
	{
        PendingCallback = OnPostScoreResult;
        if (!FB.IsLoggedIn)
        {
            //auto login and wait until the player is logged in with facebook instead
            ActionToFinish = PostScore;
            if (showDebug) Debug.Log("FB: auto login from post summary screen start");
            LogIn();
        }
        else
        {
            // The capture runs in a coroutine because it must wait for the frame to finish
            // rendering before the screen can be read.
            StartCoroutine(PostScoreCoroutine());
        }
    }

    private void OnApplicationPause(bool pause)
    {
    }

    private IEnumerator PostScoreCoroutine()
    {
        // Wait until next frame
        yield return new WaitForEndOfFrame();
        
        // Copies the full screen from the current render target into an RGB24 texture at its
        // origin.
        Texture2D scoreTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        scoreTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);

        scoreTexture.Apply();
        byte[] scoreImage = scoreTexture.EncodeToPNG();
        // Only the PNG bytes are needed from here, so the screen-sized texture is destroyed right
        // away.
        Destroy(scoreTexture);

        WWWForm form = new WWWForm();
        // Uploaded as a multipart field named "image". The outcome goes to PendingCallback through
        // FacebookDefaultHandler.
        form.AddBinaryData("image", scoreImage, "DriftZoneScore.png");
        FB.API("me/photos", HttpMethod.POST, FacebookDefaultHandler, form);
    }
    #endregion

    #region LIKE FAN PAGE

    public void LikeFanPage(System.Action<bool> OnLikeResult)
    {
        PendingCallback = OnLikeResult;
        if (!FB.IsLoggedIn)
        {
            //auto login and wait until the player is logged in with facebook instead
            ActionToFinish = LikeFanPage;
            if (showDebug) Debug.Log("FB: auto login from like page start");
            LogIn();
        }
        else
        {
            
            Debug.Log("Like");
            // The like request's outcome reaches PendingCallback through FacebookDefaultHandler.
            FB.API("/YOUR_PAGE_POST_ID/likes", HttpMethod.POST, FacebookDefaultHandler);
        }
     }
    #endregion
}
