using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PluginsTests : Fresh
{
    [Fact]
    public void AdsAreRequestedOnStartAndAgainAsOneShows()
    {
        Scenes.Load(0);
        // One request on start, and showing an ad asks for the next, so one stays ready.
        Assert.Equal(1, AdMob.requests);
        Assert.True(AdMob.isInterstitalReady());
        AdMobController.instance.ShowAd();
        Assert.Equal(1, AdMob.shown);
        Assert.Equal(2, AdMob.requests);
        Assert.True(AdMob.isInterstitalReady());
    }

    [Fact]
    public void FailedAdRequestLetsTheNextOneGo()
    {
        // An empty ad unit makes the first request fail, yet a later preload still sends a second.
        PluginsConfiguration.adMobAndroidInterstitialId = "";
        Scenes.Load(0);
        Assert.False(AdMobController.instance.interstitialReady);
        AdMobController.instance.PreloadInterstitial();
        Assert.Equal(2, AdMob.requests);
    }

    [Fact]
    public void PaidUserNeitherRequestsNorShowsAds()
    {
        // Paid users make no request, and ShowAd shows nothing even with an ad requested.
        PlayerPrefs.SetInt("isPaidUser", 1);
        Scenes.Load(0);
        Assert.Equal(0, AdMob.requests);
        AdMob.requestInterstital("ad unit", "");
        AdMobController.instance.ShowAd();
        Assert.Equal(0, AdMob.shown);
    }

    [Fact]
    public void AnalyticsSessionStartsWithTheConfiguredKey()
    {
        Scenes.Load(0);
        Assert.Equal(new[] { PluginsConfiguration.flurryAndroidId }, FlurryAndroid.sessions);
    }

    [Theory]
    [InlineData(FB.LoginAnswer.Accept, true)]
    [InlineData(FB.LoginAnswer.Cancel, false)]
    [InlineData(FB.LoginAnswer.Fail, false)]
    public void ShareLogsInFirstAndRunsOnlyAfterAnAcceptedLogin(FB.LoginAnswer answer, bool shared)
    {
        Scenes.Load(0);
        // The login answer decides all three results: the callback's value, the login state and
        // whether one post goes out.
        FB.loginAnswer = answer;
        var results = new List<bool>();
        FacebookController.instance.ShareApplication(results.Add);
        Assert.Equal(new[] { shared }, results);
        Assert.Equal(shared, FB.IsLoggedIn);
        Assert.Equal(shared ? 1 : 0, FB.posts.Count);
        // A later login of its own shares nothing.
        FB.loginAnswer = FB.LoginAnswer.Accept;
        FacebookController.instance.LogIn();
        Assert.Equal(shared ? 1 : 0, FB.posts.Count);
    }

    [Fact]
    public void PostScoreUploadsAScreenshot()
    {
        Scenes.Load(0);
        var results = new List<bool>();
        FacebookController.instance.PostScore(results.Add);
        // The screenshot is taken only after a frame, so nothing is uploaded before it.
        Assert.Empty(FB.photos);
        EngineLoop.Frame();
        Assert.Equal(new[] { true }, results);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, FB.photos.Single().Take(4));
    }

    [Fact]
    public void LikeFanPageLikesThePagePost()
    {
        Scenes.Load(0);
        var results = new List<bool>();
        FacebookController.instance.LikeFanPage(results.Add);
        Assert.Equal(new[] { true }, results);
        Assert.Equal(new[] { "YOUR_PAGE_POST_ID" }, FB.likes);
    }

    [Fact]
    public void SubmitScoreSendsNothingWhileLoggedOut()
    {
        Scenes.Load(0);
        FacebookController.instance.SubmitScore(500);
        Assert.Empty(FB.scores);
        FacebookController.instance.LogIn();
        FacebookController.instance.SubmitScore(500);
        Assert.Equal(500, FB.scores[FB.localPlayerId]);
    }

    /// <summary>
    /// Adds two other players with scores 300 and 900.
    /// </summary>
    static void OtherPlayers()
    {
        FB.names["2"] = "Ann";
        FB.scores["2"] = 300;
        FB.names["3"] = "Bob";
        FB.scores["3"] = 900;
    }

    [Fact]
    public void LeaderboardsHighestFirstWithTheLocalPlayerApart()
    {
        Scenes.Load(0);
        FacebookController facebook = FacebookController.instance;
        facebook.LogIn();
        OtherPlayers();
        // The list holds the others, highest first (900, 300); the local 500 is kept apart.
        FB.scores[FB.localPlayerId] = 500;
        facebook.GetLeaderBoards();
        Assert.True(facebook.leaderBoardsDownloaded);
        Assert.Equal(new[] { "Bob", "Ann" }, facebook.leaderboardsList.Select(p => p.name));
        Assert.Equal(new[] { 900, 300 }, facebook.leaderboardsList.Select(p => p.score));
        Assert.True(facebook.localPlayerStats.isLocalPlayer);
        Assert.Equal(500, facebook.localPlayerStats.score);
    }

    [Fact]
    public void ForcedScoreUpdateEndsWithFreshLeaderboards()
    {
        Scenes.Load(0);
        FacebookController facebook = FacebookController.instance;
        // Logged out, the update downloads no leaderboards; logged in, it ends with both others
        // listed and local 700.
        facebook.ForceUpdateScoreWithLeaderboards();
        Assert.False(facebook.leaderBoardsDownloaded);

        facebook.LogIn();
        OtherPlayers();
        FB.scores[FB.localPlayerId] = 700;
        facebook.ForceUpdateScoreWithLeaderboards();
        Assert.True(facebook.leaderBoardsDownloaded);
        Assert.Equal(2, facebook.leaderboardsList.Count);
        Assert.Equal(700, facebook.localPlayerStats.score);
    }

    [Fact]
    public void PlayerPictureOrAnErrorForAnUnknownId()
    {
        Scenes.Load(0);
        FacebookController.instance.LogIn();
        OtherPlayers();
        var results = new List<FBResult>();
        // Both callbacks run at once: a known id gets a texture, and an unknown one gets an error.
        FacebookController.instance.DownloadPlayerPicture("2", results.Add);
        FacebookController.instance.DownloadPlayerPicture("99", results.Add);
        Assert.NotNull(results[0].Texture);
        Assert.Null(results[0].Error);
        Assert.False(string.IsNullOrEmpty(results[1].Error));
    }
}
