// Scoring rules, best scores (UserProgressionContext) and preferences (UserPreferencesContext).
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Score entries built as a level holds them, and a level played to victory.</summary>
static class RecordsWorld
{
    /// <summary>
    /// Creates a score entry component of type T on a new GameObject named after the category, or
    /// "Entry" when the category is null. It sets the entry's category field, then reads the rest
    /// of the arguments as field-name and value pairs.
    /// </summary>
    public static T Entry<T>(string category, params object[] fields) where T : ScoreEntryController
    {
        var entry = new GameObject(category ?? "Entry").AddComponent<T>();
        EngineHost.SetField(entry, "category", category);
        // The loop runs only while a value follows the name. With five elements it sets the pairs
        // at 0 and 2, then stops at i = 4 because 5 < 5 is false. An unpaired trailing name is
        // dropped instead of indexing past the end.
        for (var i = 0; i + 1 < fields.Length; i += 2)
            EngineHost.SetField(entry, (string)fields[i], fields[i + 1]);
        return entry;
    }

    /// <summary>In the loaded level, each kikko that appears is collected by the player (kept intangible, so no enemy
    /// ends the run), one at a time, until the objective is complete and the victory screen shows.</summary>
    public static PlayerController PlayToVictory()
    {
        // Both variables live outside the polled lambda, so they carry over between polls.
        PlayerController player = null;
        KikkoController current = null;
        // Polls the lambda until it returns true or the 3000 limit passes. The result tells
        // whether the victory screen appeared.
        var won = World.Until(() =>
        {
            if (World.Find<VictoryScreenController>() != null)
                return true;
            var found = GameObject.FindWithTag("Player");
            // If no Player-tagged object is found on this poll, the previously found player is
            // kept.
            player = found != null ? found.GetComponent<PlayerController>() : player;
            // Resetting the timer to 1 on every poll stops the intangibility from ever running
            // out.
            if (player != null)
                player.IntangibilityTimer.Time = 1f;
            var objective = World.Find<ItemCollectionObjectiveController>();
            // A new kikko is picked only when none is held or the held one is no longer being
            // collected. This keeps to one collection at a time and stops once the objective
            // reports completion.
            if (player != null && objective != null && !objective.Completed && (current == null || !current.IsBeingCollected()))
            {
                current = GameObject.FindGameObjectsWithTag("Ally").Select(go => go.GetComponent<KikkoController>())
                    .FirstOrDefault(k => k != null && !k.IsBeingCollected());
                if (current != null)
                    current.SetCollectedByPlayer(player);
            }
            return false;
        }, 3000);
        Assert.True(won, "the victory screen never showed");
        // Three more frames pass before the caller reads scores and records.
        EngineHost.Frames(3);
        return player;
    }
}

public class RecordsTests
{
    #region Scoring rules
    [Fact]
    public void Scoring_VictoryScreenShowsCategoryTotalsScaledByDifficulty()
    {
        World.Level(difficulty: LevelConfiguration.DifficultySetting.Normal);
        var player = RecordsWorld.PlayToVictory();

        var lines = World.Find<VictoryScreenController>().ScoreComponentsByCategory;
        var kikkos = player.Inventory.NumberOfItemsWithTag(LevelScenes.ItemTag);
        // This relies on the Normal modifier of 1.5: ceil(3 × 1.5) = ceil(4.5) = 5.
        Assert.True(kikkos >= 5, "Normal (x1.5) asks for ceil(3 x 1.5) = 5 kikkos, got " + kikkos);
        // Each kikko is worth 150 points, and this category line is not scaled by difficulty.
        Assert.Equal(kikkos * 150, lines["Kikkos"].PointValue);
        // Lifetime earns 10 points per second, rounded up. For example, 20.01 s gives ceil(200.1)
        // = 201.
        var lifetimePoints = Mathf.CeilToInt(player.Lifetimer.Time * 10f);
        // Completion is lifetime points plus 500, times 1.5, rounded up. Continuing the example,
        // (201 + 500) × 1.5 = 1051.5, which becomes 1052.
        Assert.Equal(Mathf.CeilToInt((lifetimePoints + 500) * 1.5f), lines["Completion"].PointValue);
        // The "Uncategorized" line holds the grand total, and it must equal the sum of the three
        // named categories.
        var total = lines["Uncategorized"].PointValue;
        Assert.Equal(lines["Kikkos"].PointValue + lines["Bonus"].PointValue + lines["Completion"].PointValue, total);
        Assert.Equal(player.Score.PointsTotal, total);
        // Winning also records the total as the best score for "Level1".
        Assert.Equal(total, UserProgressionContext.CurrentContext.GetLevelBestScore("Level1"));
    }

    /// <summary>
    /// With the modifier, 5 × 1.5 = 7.5 rounds up to 8. Without it, the points stay at 5.
    /// </summary>
    [Theory]
    [InlineData(5, true, 1.5f, 8)]
    [InlineData(5, false, 1.5f, 5)]
    public void ConstantEntry_RoundsUpItsPointsTimesTheModifierOnlyWhenModifiedByDifficulty(int points, bool modified, float modifier, int expected)
    {
        World.Clean();
        var entry = RecordsWorld.Entry<ConstantScoreEntryController>("Kikkos", "pointsValue", points, "modifiedByDifficulty", modified);
        entry.DifficultyModifier = modifier;
        // The score argument is null, and the expected values depend only on the points and the
        // modifier.
        Assert.Equal(expected, entry.GetPointsValue(null));
    }

    [Fact]
    public void CompositeEntry_SumsItsChildrenWhichApplyThePushedDownModifierOnce()
    {
        World.Clean();
        var composite = RecordsWorld.Entry<CompositeScoreEntryController>("Completion", "modifiedByDifficulty", true);
        RecordsWorld.Entry<ConstantScoreEntryController>("Completion", "pointsValue", 10, "modifiedByDifficulty", true).transform.parent = composite.transform;
        RecordsWorld.Entry<ConstantScoreEntryController>("Completion", "pointsValue", 3).transform.parent = composite.transform;
        // The composite's modifier of 2 reaches its children. The child that opted in gives 10 × 2
        // = 20, and the plain child gives 3, for 23 in total. If the composite also scaled that
        // sum, the result would be 46.
        composite.DifficultyModifier = 2f;
        Assert.Equal(23, composite.GetPointsValue(null));
    }

    [Theory]
    [InlineData(false, 125)]
    [InlineData(true, 50)]
    public void LifetimeEntry_ValueFixedWhenThePlayerIsSetUnlessAlwaysComputed(bool alwaysCompute, int expected)
    {
        World.Clean();
        var player = new GameObject("Player").AddComponent<PlayerController>();
        player.Lifetimer = new GameObject("Lifetimer").AddComponent<Timer>();
        player.Lifetimer.Time = 12.5f;
        var entry = RecordsWorld.Entry<PlayerLifetimeScoreEntryController>("Completion", "pointsPerSecond", 10f, "alwaysComputePointsValue", alwaysCompute);
        // Assigning Player is the moment the fixed value is taken, which is why the time changes
        // only afterwards.
        entry.Player = player;
        player.Lifetimer.Time = 5f;
        Assert.Equal(expected, entry.GetPointsValue(player.Score));
    }

    [Fact]
    public void ScoreController_IgnoresNullAndRepeatedEntriesWithoutRaisingEntryAdded()
    {
        World.Clean();
        var score = new GameObject("Score").AddComponent<ScoreController>();
        var added = 0;
        score.EntryAdded += (sender, args) => added++;
        var entry = RecordsWorld.Entry<ConstantScoreEntryController>("Kikkos", "pointsValue", 100);
        score.AddEntry(entry);
        // Adding the same entry again, then null, must neither fire EntryAdded nor count twice, so
        // the total stays 100, not 200.
        score.AddEntry(entry);
        score.AddEntry(null);
        Assert.Equal(1, added);
        Assert.Equal(100, score.PointsTotal);
    }

    [Theory]
    [InlineData("Uncategorized", 12)]
    [InlineData("Kikkos", 5)]
    [InlineData("Completion", 0)]
    public void PointsTotalForCategory_FiltersByCategoryAndTotalsAllWhenUncategorized(string category, int expected)
    {
        World.Clean();
        var score = new GameObject("Score").AddComponent<ScoreController>();
        score.AddEntry(RecordsWorld.Entry<ConstantScoreEntryController>("Kikkos", "pointsValue", 5));
        score.AddEntry(RecordsWorld.Entry<ConstantScoreEntryController>("Bonus", "pointsValue", 7));
        // "Uncategorized" totals every entry (5 + 7 = 12). A named category totals only its own
        // entries, and a category with none gives 0.
        Assert.Equal(expected, score.PointsTotalForCategory(category));
    }
    #endregion

    #region Best scores
    [Fact]
    public void BestScores_KeptPerProfileWithOverallScoreAndNamesAcrossARestart()
    {
        World.Clean();
        var first = UserProgressionContext.CurrentContext;
        // With no saved profiles, the first profile gets index 0.
        Assert.Equal("UserProgression0", first.Name);
        first.SetLevelBestScore("Level1", 150);
        // A lower score does not replace the best, so Level1 stays at 150.
        first.SetLevelBestScore("Level1", 100);
        first.SetLevelBestScore("Level2", 50);
        var alice = new UserProgressionContext(" Alice ");
        alice.SetLevelBestScore("Level1", 999);
        // Making Alice current is what the restart below is expected to restore.
        UserProgressionContext.CurrentContext = alice;

        World.Restart();
        // The name given as " Alice " comes back trimmed.
        Assert.Equal("Alice", UserProgressionContext.CurrentContext.Name);
        Assert.Equal(999, UserProgressionContext.CurrentContext.GetLevelBestScore("Level1"));
        var reloaded = new UserProgressionContext("UserProgression0");
        Assert.Equal(150, reloaded.GetLevelBestScore("Level1"));
        Assert.Equal(2, reloaded.NumberOfLevels);
        // The overall score sums the best score of each level: 150 + 50 = 200.
        Assert.Equal(200, reloaded.ComputedOverallScore);
        // Known profile names come back in the order they were created.
        Assert.Equal(new[] { "UserProgression0", "Alice" }, UserProgressionContext.KnownContextNames);
    }

    [Fact]
    public void BestScores_StoredTokensParsedLeniently()
    {
        World.Clean();
        // The tokens cover several malformed forms: a non-numeric value, a token without '=', an
        // empty name, padded name and value, and a second '='.
        PlayerPrefs.SetString("Bob", "A=x; B ;=5; C = 7 ;D=3=9;");
        var context = new UserProgressionContext("Bob");
        // Three levels survive parsing. C is read with its padding trimmed, D keeps only the
        // number before the second '=', and A's non-numeric value reads as 0.
        Assert.Equal(3, context.NumberOfLevels);
        Assert.Equal(0, context.GetLevelBestScore("A"));
        Assert.Equal(7, context.GetLevelBestScore("C"));
        Assert.Equal(3, context.GetLevelBestScore("D"));
    }

    [Fact]
    public void AvailableContextName_SkipsSavedProfiles_AndDeleteForgetsAProfileForGood()
    {
        World.Clean();
        Assert.Equal("UserProgression0", UserProgressionContext.AvailableContextName());
        var context = new UserProgressionContext("UserProgression0");
        context.Save();
        // Saving takes index 0, so the next free name moves to index 1.
        Assert.Equal("UserProgression1", UserProgressionContext.AvailableContextName());
        // This score is set only in memory after the save.
        context.SetLevelBestScore("Level1", 5);

        context.Delete();
        // Delete also clears the in-memory scores and removes the name from the known list.
        Assert.Equal(0, context.GetLevelBestScore("Level1"));
        Assert.Empty(UserProgressionContext.KnownContextNames);
        World.Restart();
        // The deletion persists across a restart, which frees index 0 again.
        Assert.Empty(UserProgressionContext.KnownContextNames);
        Assert.Equal("UserProgression0", UserProgressionContext.AvailableContextName());
    }
    #endregion

    #region Preferences
    [Fact]
    public void Preferences_EverySettingSavedAndReadBackAfterARestart()
    {
        World.Clean();
        var preferences = UserPreferencesContext.CurrentContext;
        preferences.LevelDifficultySetting = LevelConfiguration.DifficultySetting.Hard;
        preferences.ControlSetting = LevelConfiguration.ControlSetting.Accelerometer;
        preferences.LevelName = "Level2";
        preferences.SoundEnabled = false;
        preferences.MusicEnabled = false;
        preferences.LeaderboardUserId = "u-7";
        preferences.LeaderboardUserName = "Ann";
        preferences.Save();

        World.Restart();
        var reloaded = UserPreferencesContext.CurrentContext;
        // After the restart the current context is a new instance, so every assertion below reads
        // stored values.
        Assert.NotSame(preferences, reloaded);
        Assert.Equal(LevelConfiguration.DifficultySetting.Hard, reloaded.LevelDifficultySetting);
        Assert.Equal(LevelConfiguration.ControlSetting.Accelerometer, reloaded.ControlSetting);
        Assert.Equal("Level2", reloaded.LevelName);
        Assert.False(reloaded.SoundEnabled);
        Assert.False(reloaded.MusicEnabled);
        Assert.Equal("u-7", reloaded.LeaderboardUserId);
        Assert.Equal("Ann", reloaded.LeaderboardUserName);
        // The test expects a connected state once a non-empty id was stored. The last test shows
        // an empty id reading as not connected.
        Assert.True(reloaded.LeaderboardUserConnected);
    }

    [Fact]
    public void PreferencesDelete_RemovesTheStoredSettingsButKeepsTheLiveOnes()
    {
        World.Clean();
        var preferences = UserPreferencesContext.CurrentContext;
        preferences.LevelName = "Level2";
        preferences.MusicEnabled = false;
        preferences.Save();
        Assert.True(UserPreferencesContext.IsContextSerialized());

        preferences.Delete();
        // Delete removes only the stored settings.
        Assert.False(UserPreferencesContext.IsContextSerialized());
        // The live object keeps its values after Delete.
        Assert.Equal("Level2", preferences.LevelName);
        var fresh = new UserPreferencesContext();
        // A context built after Delete falls back to defaults: an empty level name and music
        // enabled.
        Assert.Equal(string.Empty, fresh.LevelName);
        Assert.True(fresh.MusicEnabled);
    }

    [Fact]
    public void PreferencesLoad_SkipsUnknownAndMalformedTokensAndTrimsValues()
    {
        World.Clean();
        // SoundEnabled=yes must read as false. Bogus=1, junk and =x must be skipped without error.
        // The value " Maze 2 " must be trimmed but keep its inner space, and LeaderboardUserId
        // must end up empty.
        PlayerPrefs.SetString("UserPreferences", "SoundEnabled=yes;Bogus=1;junk;=x;LevelNameSetting= Maze 2 ;ControlSetting=VirtualDpad;LeaderboardUserId=;");
        var preferences = new UserPreferencesContext();
        Assert.False(preferences.SoundEnabled);
        Assert.True(preferences.MusicEnabled);
        Assert.Equal("Maze 2", preferences.LevelName);
        Assert.Equal(LevelConfiguration.ControlSetting.VirtualDpad, preferences.ControlSetting);
        // Difficulty is absent from the stored string, so it falls back to Easy.
        Assert.Equal(LevelConfiguration.DifficultySetting.Easy, preferences.LevelDifficultySetting);
        Assert.Equal(string.Empty, preferences.LeaderboardUserId);
        Assert.False(preferences.LeaderboardUserConnected);
    }
    #endregion
}
