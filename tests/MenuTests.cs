// Launch, menu navigation, options, level selection and play, difficulty; through the example's scenes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Menu lookups: tabs by name, texts and the icon an EnumeratedComponentController shows, the environment camera.</summary>
static class Menu
{
    /// <summary>
    /// Finds the scene object whose name ends in " &lt;tab&gt; Tab", such as "3 Leaderboard Tab",
    /// and taps it by that full name on the tab bar. First throws if nothing matches. Two frames
    /// then run before returning.
    /// </summary>
    public static void TapTab(string tab)
    {
        World.Tap(MainMenuController.MenuTabBarName, EngineHost.SceneObjects.First(go => go.name.EndsWith(" " + tab + " Tab")).name);
        World.Run("frames 2");
    }

    /// <summary>
    /// Reads the first TextMesh found under the named object, whichever child carries it.
    /// </summary>
    public static string Text(string screenTag, string name)
    {
        return World.Named(screenTag, name).GetComponentInChildren<TextMesh>().text;
    }

    /// <summary>The name of the one icon an EnumeratedComponentController shows.</summary>
    public static string Shown(string screenTag, string name)
    {
        // Reads the controller's private components list and keeps the icons that are not Hidden.
        // Their names give the index and then the value, such as "1 On" or "2 Hard".
        var icons = EngineHost.GetField<List<UIComponent>>(World.Named(screenTag, name).GetComponent<EnumeratedComponentController>(), "components");
        return string.Join(",", icons.Where(icon => !icon.Hidden).Select(icon => icon.name));
    }

    /// <summary>
    /// Finds the environment scene by the tag EnvironmentSceneName and returns the first Animation
    /// under it. The pan asserts use its clips "Pan Out" and "Pan In".
    /// </summary>
    public static Animation EnvironmentCamera
    {
        get { return GameObject.FindWithTag(MainMenuController.EnvironmentSceneName).GetComponentInChildren<Animation>(); }
    }
}

public class MenuTests
{
    /// <summary>
    /// Each screen is found with GameObject.FindWithTag under these names.
    /// </summary>
    const string Title = MainMenuController.TitlescreenMenuName, Options = MainMenuController.OptionsMenuName,
        Levels = MainMenuController.LevelSelectionScreenName, TabBar = MainMenuController.MenuTabBarName;

    #region Launch, menus and levels
    [Fact]
    public void Launch_SplashLogosPlayInTurnThenTitleShowsWithTabBarLocalizedTextsAndMusic()
    {
        // Booted fresh rather than through ToTitle, so the splash itself can be watched.
        World.Clean(boot: true);
        Assert.True(World.Until(() => GameObject.FindWithTag(MainMenuController.SplashscreenMenuName) != null, 10));
        EngineHost.Frames(2);
        Assert.Null(GameObject.FindWithTag(TabBar));
        var splash = GameObject.FindWithTag(MainMenuController.SplashscreenMenuName).GetComponent<SplashscreenController>();
        // Reads each logo GameObject from the splash controller's private field and takes its
        // animation.
        Func<string, Animation> logo = field => EngineHost.GetField<GameObject>(splash, field).animation;
        // Traces the order: logo 1 plays alone, then 2a and 2b together, then 3. Each next logo
        // starts only after the previous one stopped.
        Assert.True(World.Until(() => logo("Logo1Object").isPlaying, 60));
        Assert.False(logo("Logo2aObject").isPlaying);
        Assert.True(World.Until(() => !logo("Logo1Object").isPlaying, 90));
        Assert.True(logo("Logo2aObject").isPlaying && logo("Logo2bObject").isPlaying);
        Assert.False(logo("Logo3Object").isPlaying);
        Assert.True(World.Until(() => !logo("Logo2aObject").isPlaying, 90));
        Assert.True(logo("Logo3Object").isPlaying);
        Assert.Null(GameObject.FindWithTag(Title));
        // No music plays during the splash; the menu music starts with the title.
        Assert.DoesNotContain("[music]", World.Log.ToString());

        Assert.True(World.Until(() => GameObject.FindWithTag(Title) != null, 90));
        // One more step so that the splash scene is gone and the tab bar is in place before the
        // checks.
        EngineHost.Step();
        Assert.Null(GameObject.FindWithTag(MainMenuController.SplashscreenMenuName));
        Assert.NotNull(GameObject.FindWithTag(TabBar));
        // "Ranking" is the localized label of the tab object named "3 Leaderboard Tab".
        Assert.Equal("Ranking", Menu.Text(TabBar, "3 Leaderboard Tab"));
        Assert.Equal("Eat, run and escape the maze", Menu.Text(Title, "Subtitle"));
        Assert.Equal(SoundEngine.MusicMenu, SoundEngine.DefaultEngine.MusicAudioSource.clip.name);
        Assert.True(SoundEngine.DefaultEngine.MusicAudioSource.isPlaying);
        Assert.Contains("[music] " + SoundEngine.MusicMenu, World.Log.ToString());
    }

    [Fact]
    public void Launch_AKeySkipsTheSplashLogos()
    {
        World.Clean(boot: true);
        // Space is pressed three frames in. Two frames later the title and the tab bar are up and
        // the splash is gone.
        World.Run("frames 3", "key Space", "frames 2");
        Assert.NotNull(GameObject.FindWithTag(Title));
        Assert.NotNull(GameObject.FindWithTag(TabBar));
        Assert.Null(GameObject.FindWithTag(MainMenuController.SplashscreenMenuName));
    }

    [Fact]
    public void Navigation_TabsSwitchScreensRetapDoesNothingEscapeGoesHomeThenQuits()
    {
        World.ToTitle();
        // Called to mark a point: the text of the next call is then checked for what the tap
        // logged.
        World.Since();
        Menu.TapTab("Options");
        Assert.NotNull(GameObject.FindWithTag(Options));
        Assert.Null(GameObject.FindWithTag(Title));
        Assert.Contains("[sound] Selection", World.Since());
        Assert.True(Menu.EnvironmentCamera.IsPlaying("Pan Out"));

        Menu.TapTab("Levels");
        Assert.NotNull(GameObject.FindWithTag(Levels));
        Assert.Null(GameObject.FindWithTag(Options));
        Assert.Equal(Levels, MainMenuController.DefaultController.CurrentScreenName);
        // The level name is changed while Levels is already showing. Retapping Levels then loads
        // no scene, and the screen still reads Level1.
        UserPreferencesContext.CurrentContext.LevelName = "Level2";
        World.Since();
        Menu.TapTab("Levels");
        Assert.DoesNotContain("[scene]", World.Since());
        Assert.Equal("Level1", Menu.Text(Levels, "Level Name"));

        // Forty frames let the pan finish before Escape returns to the title. A second Escape on
        // the title requests quit.
        World.Run("frames 40", "key Escape");
        Assert.NotNull(GameObject.FindWithTag(Title));
        Assert.Null(GameObject.FindWithTag(Levels));
        Assert.True(Menu.EnvironmentCamera.IsPlaying("Pan In"));
        Assert.False(EngineHost.QuitRequested);
        World.Run("key Escape");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void Options_TogglesMuteAndShowIconsCyclesShowTheirSetting()
    {
        World.ToTitle();
        Menu.TapTab("Options");
        var preferences = UserPreferencesContext.CurrentContext;
        var engine = SoundEngine.DefaultEngine;
        // Each tap below flips the preference, the engine's mute flag and the icon together.
        Assert.Equal("1 On", Menu.Shown(Options, "Sound"));
        World.Since();

        World.Tap(Options, "Sound");
        Assert.False(preferences.SoundEnabled);
        Assert.True(engine.SfxMuted);
        Assert.Equal("0 Off", Menu.Shown(Options, "Sound"));
        World.Tap(Options, "Music");
        Assert.False(preferences.MusicEnabled);
        Assert.True(engine.MusicMuted);
        Assert.False(engine.MusicAudioSource.isPlaying);
        Assert.Equal("0 Off", Menu.Shown(Options, "Music"));
        // Toggling sound or music plays no selection sound.
        Assert.DoesNotContain("[sound]", World.Since());

        World.Tap(Options, "Music");
        Assert.True(engine.MusicAudioSource.isPlaying);
        Assert.Equal("1 On", Menu.Shown(Options, "Music"));
        // One tap each moves Difficulty from Easy to Normal and Control from Touch to VirtualDpad.
        World.Tap(Options, "Difficulty");
        World.Tap(Options, "Control");
        Assert.Equal(LevelConfiguration.DifficultySetting.Normal, preferences.LevelDifficultySetting);
        Assert.Equal(LevelConfiguration.ControlSetting.VirtualDpad, preferences.ControlSetting);
        Assert.Equal("1 Normal", Menu.Shown(Options, "Difficulty"));
        Assert.Equal("1 Pad", Menu.Shown(Options, "Control"));
    }

    /// <summary>
    /// Pause and quit save the preferences; resume alone does not. Quitting takes two Escapes: the
    /// first leaves Options for the title and the second quits.
    /// </summary>
    [Theory]
    [InlineData("pause", true)]
    [InlineData("quit", true)]
    [InlineData("resume", false)]
    public void Options_PreferencesSavedOnPauseOrQuitAreReadBackOnTheNextStart(string trigger, bool saved)
    {
        World.ToTitle();
        Menu.TapTab("Options");
        // Sound and Music once each to turn them off, Difficulty twice to reach Hard, Control once
        // to reach Pad.
        foreach (var button in new[] { "Sound", "Music", "Difficulty", "Difficulty", "Control" })
            World.Tap(Options, button);
        if (trigger == "quit")
            World.Run("key Escape", "key Escape");
        else
            World.Run(trigger);
        Assert.Equal(saved, World.Log.ToString().Contains("[prefs] saved"));

        // After a saved run, both channels start muted, so no "[music]" line is expected; without
        // a save the menu music plays.
        World.ToTitle(restart: true);
        Assert.Equal(saved, SoundEngine.DefaultEngine.SfxMuted);
        Assert.Equal(saved, SoundEngine.DefaultEngine.MusicMuted);
        Assert.Equal(!saved, World.Log.ToString().Contains("[music]"));
        Menu.TapTab("Options");
        Assert.Equal(saved ? "0 Off" : "1 On", Menu.Shown(Options, "Sound"));
        Assert.Equal(saved ? "0 Off" : "1 On", Menu.Shown(Options, "Music"));
        Assert.Equal(saved ? "2 Hard" : "0 Easy", Menu.Shown(Options, "Difficulty"));
        Assert.Equal(saved ? "1 Pad" : "0 Touch", Menu.Shown(Options, "Control"));
    }

    [Fact]
    public void Level_LevelScreenShowsLevelBestScoreAndSettingsAndPlayLoadsTheLevelWithHudAndMusic()
    {
        World.ToTitle();
        UserPreferencesContext.CurrentContext.LevelDifficultySetting = LevelConfiguration.DifficultySetting.Hard;
        // Set after the title shows but before the Levels screen opens, so that the screen shows
        // these values.
        UserProgressionContext.CurrentContext.SetLevelBestScore("Level1", 1234);
        Menu.TapTab("Levels");
        Assert.Equal("Level1", Menu.Text(Levels, "Level Name"));   // a first start names the first level
        Assert.Equal("1234", Menu.Text(Levels, "Best Score"));
        Assert.Equal("2 Hard", Menu.Shown(Levels, "Difficulty"));
        Assert.Equal("0 Touch", Menu.Shown(Levels, "Control"));

        World.Since();
        World.Tap(Levels, "Play");
        World.Run("frames 3");
        // Play loads the level as the first scene with the HUD scene after it, and the tab bar
        // goes away.
        Assert.Equal(new[] { "Level1", "InGameHUD" }, EngineHost.LoadedScenes);
        Assert.NotNull(World.Find<GameplayController>());
        Assert.NotNull(World.Find<InGameHudController>());
        Assert.Null(GameObject.FindWithTag(TabBar));
        Assert.Equal(SoundEngine.MusicPlaying, SoundEngine.DefaultEngine.MusicAudioSource.clip.name);
        Assert.True(SoundEngine.DefaultEngine.MusicAudioSource.isPlaying);
        Assert.Contains("[music] " + SoundEngine.MusicPlaying, World.Since());
    }

    /// <summary>
    /// Boots a level at the given difficulty and collects each scaled value. Keys starting with
    /// "up" are expected to be multiplied by the factor and those with "down" divided by it.
    /// "target" is expected as the item goal rounded up, and "score modifier" as the entry's
    /// modifier.
    /// </summary>
    static Dictionary<string, float> LevelValues(LevelConfiguration.DifficultySetting difficulty, out float factor)
    {
        World.Level(difficulty: difficulty);
        EngineHost.Frames(2);
        // The factor comes from GameplayController's private array, indexed by the enum value.
        factor = EngineHost.GetField<float[]>(World.Find<GameplayController>(), "difficultyFactors")[(int)difficulty];
        // A new score entry flagged modifiedByDifficulty is added to the player's score; its
        // DifficultyModifier is expected to equal the factor.
        var entry = new GameObject("Entry").AddComponent<ConstantScoreEntryController>();
        EngineHost.SetField(entry, "modifiedByDifficulty", true);
        World.Find<PlayerController>().Score.AddEntry(entry);
        var values = new Dictionary<string, float>
        {
            { "up player respawn", World.Find<PlayerSpawnController>().RespawnTimeout },
            { "down lifetime", World.Find<PlayerTimerCoordinator>().PlayerLifetimer.MaxTime },
            { "target", World.Find<ItemCollectionObjectiveController>().TargetNumberOfItems },
            { "down kikko time", World.Find<KikkoController>().TimeAwarded },
            { "down grace interval", World.Find<GraceTimeBonusController>().GraceInterval },
            { "down super power", World.Find<SuperCapsController>().EmpowerDuration },
            { "score modifier", entry.DifficultyModifier },
        };
        // Ally spawners are gathered with GetComponents on every scene object rather than with
        // World.All.
        foreach (var spawner in EngineHost.SceneObjects.SelectMany(go => go.GetComponents(typeof(AllySpawnController)).Cast<AllySpawnController>()))
            values["up " + spawner.name + " respawn"] = spawner.RespawnTimeout;
        foreach (var spawner in World.All<EnemySpawnController>())
            values["down " + spawner.name + " respawn"] = spawner.RespawnTimeout;
        foreach (var enemy in World.All<EnemyController>())
        {
            values["up " + enemy.name + " detection"] = enemy.PlayerDetectionDistance;
            // Each agent configuration of each enemy adds a speed key and an acceleration key, so
            // the count grows with enemies and configurations.
            foreach (var config in enemy.AgentConfigs)
            {
                values["up " + enemy.name + " " + config.Key + " speed"] = config.Value.MaxSpeed;
                values["up " + enemy.name + " " + config.Key + " acceleration"] = config.Value.MaxAcceleration;
            }
        }
        return values;
    }

    [Fact]
    public void Difficulty_LevelControllersAreScaledByTheDifficultyFactor()
    {
        var easy = LevelValues(LevelConfiguration.DifficultySetting.Easy, out var easyFactor);
        var hard = LevelValues(LevelConfiguration.DifficultySetting.Hard, out var hardFactor);
        Assert.Equal(1f, easyFactor);
        Assert.True(hardFactor > 1f);
        Assert.True(easy.Count > 12);
        Assert.Contains("down HunterSpawn respawn", easy.Keys);
        Assert.Contains("up HunterEnemy(Clone) detection", easy.Keys);
        // Easy's factor is 1, so the easy values serve as bases. For example, with a hard factor
        // of 1.5, a "down" respawn of 4 is expected as 2.67, a "target" of 3 as CeilToInt(4.5) =
        // 5, and the score modifier as 1.5.
        var expected = easy.ToDictionary(kv => kv.Key, kv =>
            kv.Key.StartsWith("up ") ? kv.Value * hardFactor : kv.Key.StartsWith("down ") ? kv.Value / hardFactor
            : kv.Key == "target" ? Mathf.CeilToInt(kv.Value * hardFactor) : hardFactor);
        Assert.Equal(easyFactor, easy["score modifier"]);
        // Empty when everything matches. Otherwise each key off by more than 0.001 is listed with
        // its actual and expected value, as the failure message.
        Assert.Empty(expected.Where(kv => Math.Abs(kv.Value - hard[kv.Key]) > 1e-3f).Select(kv => kv.Key + ": " + hard[kv.Key] + " != " + kv.Value));
    }
    #endregion

    #region Rules
    [Fact]
    public void MainMenu_OpenedOnAnotherScreenThanTheSplashShowsTheTabBar()
    {
        World.ToTitle();
        // Opening the main menu straight on Levels, without the splash, still shows the tab bar.
        AppController.SharedAppController.LoadMainMenu(Levels);
        World.Run("frames 5");
        Assert.NotNull(GameObject.FindWithTag(Levels));
        Assert.NotNull(GameObject.FindWithTag(TabBar));
    }

    [Fact]
    public void MainMenu_SecondaryTabsShareOnePanAndLoadedScreensAreReused()
    {
        World.ToTitle();
        Menu.TapTab("Options");
        // After the pan to Options finishes, switching to Levels plays no new pan; only Home pans
        // back in.
        World.Run("frames 40");
        Assert.False(Menu.EnvironmentCamera.isPlaying);
        Menu.TapTab("Levels");
        Assert.NotNull(GameObject.FindWithTag(Levels));
        Assert.False(Menu.EnvironmentCamera.isPlaying);
        Menu.TapTab("Home");
        Assert.True(Menu.EnvironmentCamera.IsPlaying("Pan In"));
        World.Since();
        // Options was loaded before, so returning to it loads no scene and reuses the screen.
        Menu.TapTab("Options");
        Assert.DoesNotContain("[scene]", World.Since());
        Assert.NotNull(GameObject.FindWithTag(Options));
        Assert.Null(GameObject.FindWithTag(Title));
        Assert.True(Menu.EnvironmentCamera.IsPlaying("Pan Out"));
    }

    [Theory]
    [InlineData("Difficulty", "0 Easy")]
    [InlineData("Control", "0 Touch")]
    public void LevelSelection_SettingCyclesWrapFromTheLastValueToTheFirst(string setting, string firstIcon)
    {
        World.ToTitle();
        // Both settings start at their last values, Hard and Accelerometer, so one tap must wrap
        // to the first value.
        UserPreferencesContext.CurrentContext.LevelDifficultySetting = LevelConfiguration.DifficultySetting.Hard;
        UserPreferencesContext.CurrentContext.ControlSetting = LevelConfiguration.ControlSetting.Accelerometer;
        Menu.TapTab("Levels");
        World.Since();
        World.Tap(Levels, setting);
        Assert.Equal(firstIcon, Menu.Shown(Levels, setting));
        // The icon name without its "0 " prefix must equal the enum name of the stored setting.
        Assert.Equal(firstIcon.Substring(2), setting == "Control" ? UserPreferencesContext.CurrentContext.ControlSetting.ToString()
            : UserPreferencesContext.CurrentContext.LevelDifficultySetting.ToString());
        Assert.Contains("[sound] Selection", World.Since());
    }

    [Fact]
    public void App_PlayOnTheTitleLoadsTheLevelInThePreferences()
    {
        World.ToTitle();
        // Set after the title shows; Play on the title then loads this level as the first scene.
        UserPreferencesContext.CurrentContext.LevelName = "Level2";
        World.Since();
        World.Tap(Title, "Play");
        Assert.Contains("[sound] Selection", World.Since());
        Assert.Equal("Level2", EngineHost.LoadedScenes[0]);
    }

    [Fact]
    public void App_LoadNextLevelStoresAndLoadsTheFollowingLevelWrapping()
    {
        World.ToTitle();
        UserPreferencesContext.CurrentContext.LevelName = "Level2";
        // From Level2 the next level wraps to Level1, which is both stored in the preferences and
        // loaded after one step.
        AppController.SharedAppController.LoadNextLevel();
        EngineHost.Step();
        Assert.Equal("Level1", UserPreferencesContext.CurrentContext.LevelName);
        Assert.Equal("Level1", EngineHost.LoadedScenes[0]);
    }
    #endregion
}
