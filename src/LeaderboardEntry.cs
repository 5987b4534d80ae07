///////////////////////////////////////////////////////////////////////////////////////////////////
///
/// Class: LeaderboardEntry
///
/// A simple data object that stores data about a player score.
///
///////////////////////////////////////////////////////////////////////////////////////////////////

public class LeaderboardEntry
{
    public LeaderboardEntry()
    {
    }

    /// <summary>
    /// Plain data filled by the XML parsers. UserName stays null when the response omits it.
    /// </summary>
    public string UserId { get; set; }
    public string UserName { get; set; }
    public int Score { get; set; }
    public int Ranking { get; set; }
}
