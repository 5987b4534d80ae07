/*
 * Talks to a remote leaderboard web service through coroutines. Each public request builds a URL
 * or form, waits for the WWW request to complete, then hands the response to a finishing method
 * that calls the caller's success or failure delegate. One shared instance is found by tag, or
 * created from a prefab and kept across scene loads. Posting and fetching the user's own score run
 * only when the user preferences report a connected leaderboard user, while the ranking list
 * request has no such check. Responses are turned into entries by the two XML parser classes.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class LeaderboardController : MonoBehaviour
{
    public delegate void ConnectionDelegate(LeaderboardController leaderboardController);
    public delegate void UserScoreRequestDelegate(LeaderboardController leaderboardController, LeaderboardEntry entry);
    public delegate void UserScoreListRequestDelegate(LeaderboardController leaderboardController, List<LeaderboardEntry> entries, int totalNumberOfEntries);

    public const string DefaultTag = "LeaderboardController";
    public const string PrefabPath = "Prefabs/Leaderboard Controller";
    public const string OverallLeaderboardName = "CapsmanOverall";

    public static LeaderboardController SharedController
    {
        get
        {
            // A tagged object already in the scene is reused; otherwise the prefab is loaded from
            // Resources, instantiated and kept alive across scene changes. Later calls find this
            // instance only if the prefab carries the DefaultTag tag.
            GameObject leaderboardGameObject = GameObject.FindWithTag(DefaultTag);
            if (leaderboardGameObject == null)
            {
                GameObject leaderboardPrefab = Resources.Load(PrefabPath) as GameObject;
                leaderboardGameObject = Instantiate(leaderboardPrefab) as GameObject;
                // Copying the prefab name drops the Clone suffix that Unity adds to instantiated
                // objects.
                leaderboardGameObject.name = leaderboardPrefab.name;
                DontDestroyOnLoad(leaderboardGameObject);
            }
            return leaderboardGameObject.GetComponent<LeaderboardController>();
        }
    }

    // Public API -----------------------------------------------------------------------

    public void PostUserScore(ConnectionDelegate successDelegate = null, ConnectionDelegate failureDelegate = null)
    {
        // When no user is connected, this returns without calling either delegate.
        if (!UserPreferencesContext.CurrentContext.LeaderboardUserConnected)
            return;

        // The coroutine runs on this object, so the request and its callbacks stop if the object
        // is destroyed or deactivated.
        StartCoroutine(PostUserScoreCoroutine(successDelegate, failureDelegate));
    }

    public void RequestUserScore(UserScoreRequestDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        if (!UserPreferencesContext.CurrentContext.LeaderboardUserConnected)
            return;
        
        StartCoroutine(RequestUserScoreCoroutine(successDelegate, failureDelegate));
    }

    public void RequestUserScoreList(int firstPosition, int numberOfResults, UserScoreListRequestDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        StartCoroutine(RequestUserScoreListCoroutine(firstPosition, numberOfResults, successDelegate, failureDelegate));
    }

    // Private behaviors Post user score --------------------------------------------     

    private IEnumerator PostUserScoreCoroutine(ConnectionDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        WWWForm userScorePostForm = new WWWForm();
        userScorePostForm.AddField("name", OverallLeaderboardName);
        userScorePostForm.AddField("user_id", UserPreferencesContext.CurrentContext.LeaderboardUserId);
        userScorePostForm.AddField("user_name", UserPreferencesContext.CurrentContext.LeaderboardUserName);
        // The score is sent as text built from the overall score in the progression context.
        userScorePostForm.AddField("score", UserProgressionContext.CurrentContext.ComputedOverallScore.ToString());
        
        string baseUrl = "http://www.leaderboard.example/Capsman.asmx/LoadScore";
        WWW userScorePostRequest = new WWW(baseUrl, userScorePostForm);
        // Yielding the WWW object suspends the coroutine until the request has finished, whether
        // it succeeded or not.
        yield return userScorePostRequest;
        
        UserScorePostFinished(userScorePostRequest, successDelegate, failureDelegate);
    }

    private void UserScorePostFinished(WWW userScorePostRequest, ConnectionDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        // Only a non-null error marks failure; the response body is not inspected.
        if (userScorePostRequest.error != null)
        {
            ConnectionFinished(failureDelegate);
            return;
        }
        ConnectionFinished(successDelegate);
    }

    private void ConnectionFinished(ConnectionDelegate completionDelegate)
    {
        if (completionDelegate != null)
            completionDelegate(this);
    }

    // Private behaviors Request user score -----------------------------------------     

    private IEnumerator RequestUserScoreCoroutine(UserScoreRequestDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        string baseUrl = "http://www.leaderboard.example/Capsman.asmx/GetUserScore" +
                         "?user_id=" + UserPreferencesContext.CurrentContext.LeaderboardUserId +
                         "&name=" + OverallLeaderboardName;

        WWW userScoreGetRequest = new WWW(baseUrl);
        yield return userScoreGetRequest;

        UserScoreRequestFinished(userScoreGetRequest, successDelegate, failureDelegate);
    }

    private void UserScoreRequestFinished(WWW userScoreRequest, UserScoreRequestDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        // Failure is reported both for a request error and for a response from which no entry
        // could be parsed. Success receives the parsed entry.
        LeaderboardEntry entry = GetLeaderboardEntryFromRequest(userScoreRequest);

        if (entry == null)
        {
            ConnectionFinished(failureDelegate);
            return;
        }

        if (successDelegate != null)
            successDelegate(this, entry);
    }

    private LeaderboardEntry GetLeaderboardEntryFromRequest(WWW userScoreRequest)
    {
        if (userScoreRequest.error != null)
            return null;

        string userScoreRequestXml = userScoreRequest.text;
        LeaderboardEntryXmlParser entryXmlParser = new LeaderboardEntryXmlParser(userScoreRequestXml);

        return entryXmlParser.Entry;
    }

    // Private behaviors Request user score list -------------------------------------

    private IEnumerator RequestUserScoreListCoroutine(int firstPosition, int numberOfResults, UserScoreListRequestDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        // firstPosition and numberOfResults go into the query unchanged, with no range check.
        string baseUrl = "http://www.leaderboard.example/Capsman.asmx/GetRanking" +
            "?name=" + OverallLeaderboardName +
            "&range_start=" + firstPosition + 
            "&range_count=" + numberOfResults;

        WWW userScoresListRequest = new WWW(baseUrl);
        yield return userScoresListRequest;

        UserScoreListRequestFinished(userScoresListRequest, successDelegate, failureDelegate);
    }

    private void UserScoreListRequestFinished(WWW userScoresListRequest, UserScoreListRequestDelegate successDelegate, ConnectionDelegate failureDelegate)
    {
        if (userScoresListRequest.error != null)
        {
            ConnectionFinished(failureDelegate);
            return;
        }

        // Without a success delegate, the response body is never parsed.
        if (successDelegate != null)
        {
            string userScoresListRequestXml = userScoresListRequest.text;
            LeaderboardEntryListXmlParser entriesXmlParser = new LeaderboardEntryListXmlParser(userScoresListRequestXml);
            // Arguments are evaluated left to right, so reading Entries runs the parse before
            // TotalNumberOfEntries is read; swapping them would pass 0.
            successDelegate(this, entriesXmlParser.Entries, entriesXmlParser.TotalNumberOfEntries);
        }
    }
}
