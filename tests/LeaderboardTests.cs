// The leaderboard (LeaderboardController against the server stand-in, its XML/JSON parsers) and social sign-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>Each test: its own server stand-in on a free loopback port, the game's HTTP sent there, the example booted.</summary>
public class LeaderboardTests : IDisposable
{
    readonly LeaderboardServer server = new LeaderboardServer(0);

    /// <summary>
    /// The server is started before its Port is read into http_proxy, and the variable is set
    /// before World.Clean boots the example rather than after.
    /// </summary>
    public LeaderboardTests()
    {
        server.Start();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        World.Clean(boot: true);
    }

    /// <summary>
    /// Stops this test's server and clears http_proxy. xUnit builds a new instance for every test,
    /// so the next test starts its own server on its own port and sets the variable again.
    /// </summary>
    public void Dispose()
    {
        server.Stop();
        Environment.SetEnvironmentVariable("http_proxy", null);
    }

    static LeaderboardController Leaderboard { get { return LeaderboardController.SharedController; } }

    /// <summary>
    /// Only writes the two preference fields that leaderboard requests carry as the user; no
    /// request is made here.
    /// </summary>
    static void Connect(string userId, string userName)
    {
        UserPreferencesContext.CurrentContext.LeaderboardUserId = userId;
        UserPreferencesContext.CurrentContext.LeaderboardUserName = userName;
    }

    /// <summary>
    /// Fails the test with the given message when World.Until(done, 1000, 5) returns false, so a
    /// request that never answers is reported by name.
    /// </summary>
    static void Wait(Func<bool> done)
    {
        Assert.True(World.Until(done, 1000, 5), "no answer from the leaderboard");
    }

    /// <summary>The user's overall score (one level's best) posted as after a level, with delegates.</summary>
    static void Post(string userId, string userName, int overall)
    {
        Connect(userId, userName);
        // A fresh progression context per user, so each posted overall score is only this user's
        // Level1 best and not a sum with scores from earlier posts.
        UserProgressionContext.CurrentContext = new UserProgressionContext(userId);
        UserProgressionContext.CurrentContext.SetLevelBestScore("Level1", overall);
        // Stays null until either delegate runs: true on success, false on failure. Wait stops on
        // either answer, and the assert then tells them apart.
        bool? posted = null;
        Leaderboard.PostUserScore(c => posted = true, c => posted = false);
        Wait(() => posted != null);
        Assert.True(posted);
    }

    [Fact]
    public void Leaderboard_LevelEndPostsTheConnectedUsersOverallScore()
    {
        World.Level();
        Connect("ann-1", "Ann");
        // Level2's best of 40 is set before Level1 is played, so the posted overall score must be
        // Level1's new best plus 40, as checked below.
        UserProgressionContext.CurrentContext.SetLevelBestScore("Level2", 40);
        // Winning the level is what posts the score; the test never calls PostUserScore itself.
        RecordsWorld.PlayToVictory();

        LeaderboardEntry entry = null;
        var asking = false;
        // The query is re-sent from inside the wait. A failure clears asking, and a success with a
        // null entry also clears it, so a new query goes out on the next poll until a posted entry
        // comes back.
        Wait(() =>
        {
            if (entry == null && !asking)
            {
                asking = true;
                Leaderboard.RequestUserScore((c, e) => { entry = e; asking = false; }, c => asking = false);
            }
            return entry != null;
        });
        var progression = UserProgressionContext.CurrentContext;
        Assert.True(progression.GetLevelBestScore("Level1") > 0);
        Assert.Equal(progression.GetLevelBestScore("Level1") + 40, progression.ComputedOverallScore);
        Assert.Equal(progression.ComputedOverallScore, entry.Score);
        Assert.Equal("ann-1", entry.UserId);
        Assert.Equal("Ann", entry.UserName);
        // Rank 1 because Ann is the only user posted to this test's own server.
        Assert.Equal(1, entry.Ranking);
    }

    [Fact]
    public void RankingPageAndUserEntry_ComeBackInScoreOrder()
    {
        // Posted in the order 300, 100, 200, so the expected ranking cannot simply follow posting
        // order.
        Post("a", "Ann", 300);
        Post("b", "Bob", 100);
        Post("c", "Cy", 200);

        List<LeaderboardEntry> page = null;
        var total = 0;
        // Two entries from rank 2. With the scores ranked 300, 200, 100, that page holds Cy at 2
        // and Bob at 3, and count is the total of all entries, 3.
        Leaderboard.RequestUserScoreList(2, 2, (c, entries, count) => { page = entries; total = count; }, null);
        LeaderboardEntry mine = null;
        // The connected user is still Cy, the last one Post connected, so the user entry is Cy's
        // at rank 2.
        Leaderboard.RequestUserScore((c, e) => mine = e, null);
        Wait(() => page != null && mine != null);
        Assert.Equal(3, total);
        Assert.Equal(new[] { "2 c Cy 200", "3 b Bob 100" }, page.Select(e => e.Ranking + " " + e.UserId + " " + e.UserName + " " + e.Score));
        Assert.Equal("2 c Cy 200", mine.Ranking + " " + mine.UserId + " " + mine.UserName + " " + mine.Score);
    }

    [Fact]
    public void WithoutAConnectedUser_NothingIsPostedOrAsked_ButTheEmptyRankingLoads()
    {
        // A best score exists, so only the missing user explains why nothing is posted.
        UserProgressionContext.CurrentContext.SetLevelBestScore("Level1", 10);
        var answers = 0;
        Leaderboard.PostUserScore(c => answers++, c => answers++);
        Leaderboard.RequestUserScore((c, e) => answers++, c => answers++);
        List<LeaderboardEntry> page = null;
        // Starts at -1, so the assert on 0 proves the count was actually delivered.
        var total = -1;
        Leaderboard.RequestUserScoreList(1, 10, (c, entries, count) => { page = entries; total = count; }, c => answers++);
        Wait(() => page != null);
        // The condition never holds, so this only runs more frames to let any late answer to the
        // user requests arrive before answers is checked.
        World.Until(() => false, 20, 5);
        // answers counts the success and failure delegates of both user requests plus the page's
        // failure delegate, so 0 means none of them ran.
        Assert.Equal(0, answers);
        Assert.Empty(page);
        Assert.Equal(0, total);
    }

    [Fact]
    public void ServerGone_EveryRequestReachesItsFailureDelegate()
    {
        Connect("ann-1", "Ann");
        // Stopped after Connect, so all three requests are attempted and reach no server.
        server.Stop();
        var failed = new List<string>();
        Leaderboard.PostUserScore(c => failed.Add("posted?"), c => failed.Add("post"));
        Leaderboard.RequestUserScore((c, e) => failed.Add("entry?"), c => failed.Add("entry"));
        Leaderboard.RequestUserScoreList(1, 10, (c, e, n) => failed.Add("page?"), c => failed.Add("page"));
        Wait(() => failed.Count == 3);
        // Sorted before comparing because the three failures may arrive in any order.
        Assert.Equal(new[] { "entry", "page", "post" }, failed.OrderBy(s => s));
    }

    /// <summary>
    /// In the first case the entity in the name comes back decoded, and the entry with no user_name
    /// leaves an empty gap (two spaces). In the second case, a body that is not a ranking yields no
    /// entries and a total of 0.
    /// </summary>
    [Theory]
    [InlineData("{\"range_max\":7,\"entries\":[{\"position\":3,\"score\":90,\"user_id\":\"a\",\"user_name\":\"Ann &amp; Co\"},{\"position\":4,\"score\":80,\"user_id\":\"b\"}]}", 7, "3 a Ann & Co 90|4 b  80")]
    [InlineData("N", 0, "")]
    public void ListParser_ReadsTheXmlWrappedRanking(string json, int total, string expected)
    {
        // The JSON body is wrapped in an XML declaration and a string element in the tempuri.org
        // namespace, and the parser must read through that wrapper.
        var parser = new LeaderboardEntryListXmlParser("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<string xmlns=\"http://tempuri.org/\">" + json + "</string>");
        Assert.Equal(expected, string.Join("|", parser.Entries.Select(e => e.Ranking + " " + e.UserId + " " + e.UserName + " " + e.Score)));
        Assert.Equal(total, parser.TotalNumberOfEntries);
    }

    [Fact]
    public void EntryParser_LeavesTheNameNullWhenTheServerSendsNone()
    {
        // Unlike the list case, this body has only the string element and no XML declaration.
        var entry = new LeaderboardEntryXmlParser("<string xmlns=\"http://tempuri.org/\">{\"position\":5,\"score\":42,\"user_id\":\"x\"}</string>").Entry;
        Assert.Equal("5 x 42", entry.Ranking + " " + entry.UserId + " " + entry.Score);
        // A missing user_name must give null here, not an empty string.
        Assert.Null(entry.UserName);
    }
}

/// <summary>Sign-in through the Facebook stand-in: no session at start, the account from FACEBOOK_STANDIN_USER (cleared by World).</summary>
public class SocialTests
{
    public SocialTests()
    {
        World.Clean(boot: true);
    }

    [Fact]
    public void Social_SignInFetchesTheUserDetailsThenPostsAMessage()
    {
        // The account is given as id, full name and nickname separated by commas, and the assert
        // below reads them back in that order.
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", "42,Ann Lee,ann");
        var social = SocialNetworkingController.SharedController;
        // initialize runs first, and the session must still be invalid until login is called.
        social.initialize();
        Assert.False(social.isSessionValid());
        var succeeded = false;
        // Attached before login, so a success raised during the waited frames is caught.
        social.LoginSucceeded += () => succeeded = true;
        social.login();
        Assert.True(World.Until(() => succeeded, 30));
        Assert.True(social.isSessionValid());
        Assert.Equal("42|Ann Lee|ann", social.FacebookId + "|" + social.FacebookFullname + "|" + social.FacebookNickname);

        // The caption and the link are checked in the log next to stream.publish; they are the
        // second and third arguments.
        social.postMessage("A maze game", "Scored 900", "http://example.com/game");
        Assert.Contains("stream.publish", World.Log.ToString());
        Assert.Contains("caption=Scored 900", World.Log.ToString());
        Assert.Contains("link=http://example.com/game", World.Log.ToString());
    }

    [Fact]
    public void SignIn_EachFailedTryOrUnreadableUserDetailsRaiseLoginFailedOnce()
    {
        var social = SocialNetworkingController.SharedController;
        var errors = new List<string>();
        var succeeded = false;
        social.LoginFailed += errors.Add;
        social.LoginSucceeded += () => succeeded = true;
        // FACEBOOK_STANDIN_USER is not set in this test, so the sign-in fails.
        social.login();
        Assert.True(World.Until(() => errors.Count > 0, 30));
        // A second try after the first failure shows that each try raises LoginFailed exactly
        // once: two errors after the short wait.
        social.login();
        World.Until(() => false, 5);
        Assert.Equal(2, errors.Count);
        Assert.False(succeeded);
        Assert.False(social.isSessionValid());
        // After failed sign-ins, FacebookId is an empty string, not null.
        Assert.Equal(string.Empty, social.FacebookId);

        // The service's answer to the user-details request after a sign-in: an error.
        typeof(SocialNetworkingController).GetMethod("graphUserDetailsCompletionHandler", BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(social, new object[] { "session expired", null });
        // The error text handed to the handler is the text LoginFailed carries.
        Assert.Equal("session expired", errors.Last());
        Assert.False(succeeded);
    }

    [Fact]
    public void LogHelpers_FlattenNestedTablesAndListsWithADividerAfterEachElement()
    {
        const string D = "\n--------------------\n";
        var table = new Hashtable { { "me", new Hashtable { { "friends", new ArrayList { new Hashtable { { "name", "Bo" } }, 7, new ArrayList { "x" } } } } } };
        // Four dividers: one after each of the list's three elements and one after the inner
        // list's single element. Neither 7 nor "x" adds any text of its own.
        Assert.Equal("me: friends: name: Bo\n" + D + D + D + D, SocialNetworkingController.logHashtable(table));

        var builder = new StringBuilder("head ");
        // The builder's existing text is kept as a prefix of the returned string.
        Assert.Equal("head id: 1\n" + D, SocialNetworkingController.addArraylistToString(builder, new ArrayList { new Hashtable { { "id", 1 } } }));
    }
}
