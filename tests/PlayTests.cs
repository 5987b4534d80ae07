// Playing a level of the example, from typed commands and frames on the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Dir = CharacterMotor.Direction;
using Control = LevelConfiguration.ControlSetting;

/// <summary>Level lookups: the player, kikkos by cell, headings, icons, brains and positions.</summary>
static class Play
{
    public static PlayerController Player
    {
        get { var go = GameObject.FindWithTag("Player"); return go == null ? null : go.GetComponent<PlayerController>(); }
    }

    /// <summary>The kikko spawned at that cell (K, L, M nodes).</summary>
    public static KikkoController Kikko(float x, float z)
    {
        return World.All<KikkoController>().OrderBy(k => Vector3.Distance(k.transform.position, new Vector3(x, 0f, z))).First();
    }

    public static void Put(Component c, float x, float z) { c.transform.position = new Vector3(x, 0f, z); }

    /// <summary>Where the motor heads: its direction, else the turn it waits for.</summary>
    public static Dir Heading(CharacterMotor motor)
    {
        return motor.CurrentDirection != Dir.None ? motor.CurrentDirection : motor.DesiredDirection;
    }

    public static int VisibleIndex(EnumeratedComponentController icons)
    {
        return EngineHost.GetField<List<UIComponent>>(icons, "components").FindIndex(c => !c.Hidden);
    }

    public static bool Is(EnemyController enemy, EnemyController.BrainStates state) { return enemy.Brain == enemy.Brains[state]; }
    public static bool Is(PlayerController player, PlayerController.BrainStates state) { return player.Brain == player.Brains[state]; }

    /// <summary>Level1 whose HUD loads only once the player is active; the level first loads the given scene in its place.</summary>
    public static PlayerController LevelWithLateHud(Control control, Action sceneBeforeTheHud)
    {
        World.Clean(boot: true);
        EngineHost.Frames(2);
        var hud = (Action)Delegate.CreateDelegate(typeof(Action), typeof(LevelScenes).GetMethod("BuildHud", BindingFlags.NonPublic | BindingFlags.Static));
        EngineHost.RegisterScene("InGameHUD", sceneBeforeTheHud);
        UserPreferencesContext.CurrentContext.ControlSetting = control;
        UserPreferencesContext.CurrentContext.LevelName = "Level1";
        AppController.SharedAppController.LoadLevel();
        EngineHost.Frames(3);
        Assert.NotNull(Player);
        EngineHost.RegisterScene("InGameHUD", hud);
        Application.LoadLevelAdditive("InGameHUD");
        EngineHost.Frames(3);
        return Player;
    }

    public static void AssertAt(float x, float z, Component c)
    {
        Assert.Equal(x, c.transform.position.x, 1);
        Assert.Equal(z, c.transform.position.z, 1);
    }
}

public class PlayTests
{
    // The grid motor keeps a turn pending until the corridor opens, then stops at the wall.
    [Fact]
    public void MotorMovesAlongCorridorsTurnsWhereFreeAndStopsAtWalls()
    {
        var motor = World.Level().Motor;
        motor.DesiredDirection = Dir.Up;
        EngineHost.Frames(5);
        Assert.Equal(Dir.None, motor.CurrentDirection);
        Play.AssertAt(6f, 5f, motor);

        motor.DesiredDirection = Dir.Left;
        EngineHost.Frames(3);
        motor.DesiredDirection = Dir.Up;
        EngineHost.Frames(2);
        Assert.Equal(Dir.Left, motor.CurrentDirection);
        Assert.True(World.Until(() => motor.CurrentDirection == Dir.Up, 20));
        Assert.Equal(5f, motor.transform.position.x);

        Assert.True(World.Until(() => motor.CurrentDirection == Dir.None, 40));
        Play.AssertAt(5f, 7f, motor);
    }

    // A mouse drag past the dead zone steers (desktop); a short one does not.
    [Fact]
    public void MouseDragSteersPastTheDeadZone()
    {
        var player = World.Level();
        World.Run("drag 240 160 260 165", "frames 5");
        Assert.Equal(Dir.None, Play.Heading(player.Motor));
        World.Run("drag 240 160 140 160", "frames 5");
        Assert.Equal(Dir.Left, player.Motor.CurrentDirection);
        Assert.True(player.transform.position.x < 6f);
    }

    [Fact]
    public void TouchArrowShowsOnceTheHudProvidesIt()
    {
        var player = Play.LevelWithLateHud(Control.Touch, () => { });
        Assert.DoesNotContain("PlayerModelTouchCoordinator", World.Log.ToString());
        World.Run("drag 240 160 140 160", "frames 5");
        var arrows = World.Find<InGameHudController>().DirectionArrowIcons;
        Assert.False(arrows.MainComponent.Hidden);
        Assert.Equal((int)Dir.Left, Play.VisibleIndex(arrows));
    }

    // The HUD pad shows with the pad setting; a tap on a button steers, elsewhere on the pad it does not.
    [Theory]
    [InlineData(30, 80, Dir.Left)]
    [InlineData(20, 30, Dir.None)]
    public void PadButtonsSteer(int x, int y, Dir expected)
    {
        var player = World.Level(Control.VirtualDpad);
        var hud = World.Find<InGameHudController>();
        Assert.False(hud.UpButtonComponent.ParentComponent.Hidden);
        World.Run("click " + x + " " + y, "frames 3");
        Assert.Equal(expected, player.Motor.CurrentDirection);
    }

    [Fact]
    public void HudPadButtonsReplaceButtonsSetBeforeThePlayerSpawned()
    {
        var player = Play.LevelWithLateHud(Control.VirtualDpad, () =>
        {
            var coordinator = World.Find<PlayerModelUIInputCoordinator>();
            var pad = Build.UI("Scene Pad", null, 1000f, 1000f, 100f, 100f);
            foreach (var field in new[] { "upButtonComponent", "leftButtonComponent", "downButtonComponent", "rightButtonComponent" })
                EngineHost.SetField(coordinator, field, Build.UI(field, pad, 1000f, 1000f, 10f, 10f));
        });
        World.Run("click 30 80", "frames 3");
        Assert.Equal(Dir.Left, player.Motor.CurrentDirection);
    }

    // Tilting steers by the screen orientation and shows the arrow icon.
    [Fact]
    public void TiltSteersAndShowsTheArrow()
    {
        var player = World.Level(Control.Accelerometer);
        var hud = World.Find<InGameHudController>();
        Assert.False(hud.TiltControlIcon.Hidden);
        Assert.True(hud.DirectionArrowIcons.MainComponent.Hidden);
        World.Run("orientation LandscapeLeft", "tilt 0 0.6 0", "frames 5");
        Assert.Equal(Dir.Left, player.Motor.CurrentDirection);
        Assert.False(hud.DirectionArrowIcons.MainComponent.Hidden);
        Assert.Equal((int)Dir.Left, Play.VisibleIndex(hud.DirectionArrowIcons));
    }

    // Keys steer a player whose caller installed the key coordinator.
    [Fact]
    public void KeysSteerWithTheKeyCoordinator()
    {
        var player = World.Level();
        player.InputCoordinator = new PlayerKeyInputCoordinator();
        World.Run("key A", "frames 3");
        Assert.Equal(Dir.Left, player.Motor.CurrentDirection);
        World.Run("key RightArrow", "frames 3");
        Assert.Equal(Dir.Right, player.Motor.CurrentDirection);
        World.Run("key W", "frames 3");
        Assert.Contains(Dir.Up, new[] { player.Motor.CurrentDirection, player.Motor.DesiredDirection });
    }

    // An enemy catching a kikko kills it; collecting one awards time at once, item and score when the animation
    // ends; a kikko turns at a wall by its rule; the first one gone respawns at a free node after the timeout.
    [Fact]
    public void KikkosGetCaughtCollectedTurnAndRespawn()
    {
        var player = World.Level();
        KikkoController k = Play.Kikko(1, 3), l = Play.Kikko(11, 3), m = Play.Kikko(9, 5);
        var sighted = World.Find<SightedEnemyController>();
        Assert.True(World.Until(() => !sighted.IsIntangible(), 60));
        sighted.transform.position = k.transform.position;
        EngineHost.Frames(2);
        Assert.True(k.IsBeingCollected());
        Assert.Contains("[sound] EnemyEatBean", World.Log.ToString());
        Assert.True(World.Until(() => !k.gameObject.active, 20));
        var goneAt = Time.time;

        player.Lifetimer.Time = 30f;
        player.SetDesiredDirection(Dir.Right);
        var before = 0f;
        Assert.True(World.Until(() => { if (m.IsBeingCollected()) return true; before = player.Lifetimer.Time; return false; }, 90));
        Assert.InRange(player.Lifetimer.Time - before, 4.9f, 5f);
        Assert.Contains("[sound] PlayerEatBean", World.Log.ToString());
        Assert.Equal(0, player.Inventory.NumberOfItemsWithTag(LevelScenes.ItemTag));
        EngineHost.RunSeconds(0.6f);
        Assert.Equal(1, player.Inventory.NumberOfItemsWithTag(LevelScenes.ItemTag));
        Assert.Equal(100, player.Score.PointsTotalForCategory("Kikkos"));
        Assert.False(m.gameObject.active);

        Assert.True(World.Until(() => l.Motor.CurrentDirection == Dir.Up, 30));   // clockwise after Left
        Assert.Equal(7f, l.transform.position.x);
        sighted.transform.position = l.transform.position;
        EngineHost.Frames(2);
        Assert.True(l.IsBeingCollected());

        Assert.True(World.Until(() => k.gameObject.active, 90));
        Assert.InRange(Time.time - goneAt, 2.95f, 3.1f);
        Assert.False(m.gameObject.active || l.gameObject.active);
        Assert.Contains(World.All<KikkoSpawnNode>(), n => Vector3.Distance(n.transform.position, k.transform.position) < 0.01f);
        Assert.Equal(100, player.Score.PointsTotalForCategory("Kikkos"));
        Assert.True(World.Until(() => m.gameObject.active && l.gameObject.active, 150));
        for (var round = 0; round < 3; round++)   // with the other two alive, each busy node picked is tried again
        {
            sighted.transform.position = m.transform.position;
            Assert.True(World.Until(() => !m.gameObject.active, 30));
            Assert.True(World.Until(() => m.gameObject.active, 150));
        }
    }

    // The grace bonus freezes the lifetime for its interval, then the lifetime runs again.
    [Fact]
    public void GraceBonusFreezesTheLifetime()
    {
        var player = World.Level();
        Play.Put(player, 9f, 7f);
        player.SetDesiredDirection(Dir.Right);
        Assert.True(World.Until(() => player.Lifetimer.TimeScale == 0f, 40));
        var frozen = player.Lifetimer.Time;
        Assert.Equal(50, player.Score.PointsTotalForCategory("Bonus"));
        EngineHost.RunSeconds(4.8f);
        Assert.Equal(frozen, player.Lifetimer.Time);
        EngineHost.RunSeconds(1f);
        Assert.Equal(1f, player.Lifetimer.TimeScale);
        Assert.True(player.Lifetimer.Time < frozen - 0.5f);
    }

    // Super caps empower the player (intangible, effect shown), enemies flee and die on contact;
    // at the end the enemies idle and the effect goes; the dead enemy respawns.
    [Fact]
    public void SuperPowerMakesEnemiesFleeAndDie()
    {
        var player = World.Level();
        var sighted = World.Find<SightedEnemyController>();
        var hunter = World.Find<EntityHunterEnemyController>();
        EngineHost.RunSeconds(2f);
        Play.Put(player, 3f, 7f);
        player.SetDesiredDirection(Dir.Left);
        Assert.True(World.Until(() => Play.Is(player, PlayerController.BrainStates.Empowered), 40));
        Assert.True(player.IsIntangible());
        Assert.NotNull(player.transform.Find("SuperCapsEffect"));
        Assert.True(Play.Is(sighted, EnemyController.BrainStates.Fleeing) && Play.Is(hunter, EnemyController.BrainStates.Fleeing));

        sighted.transform.position = player.transform.position;
        EngineHost.Frames(2);
        Assert.True(Play.Is(sighted, EnemyController.BrainStates.Dead));
        Assert.True(sighted.DyingStateGameObject.active);
        Assert.True(Play.Is(player, PlayerController.BrainStates.Empowered));
        EngineHost.RunSeconds(1.1f);
        Assert.False(sighted.gameObject.active);

        Assert.True(World.Until(() => !Play.Is(player, PlayerController.BrainStates.Empowered), 250));
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Idle));
        Assert.False(player.IsIntangible());
        EngineHost.Step();
        Assert.Null(player.transform.Find("SuperCapsEffect"));
        Assert.True(sighted.gameObject.active);
    }

    // An enemy spawns, idles, wanders to flee points, chases a player in range and gives up out of range;
    // a hunter chases one of the level's first kikkos.
    [Fact]
    public void EnemySpawnsWandersChasesAndGivesUp()
    {
        var player = World.Level();
        var hunter = World.Find<EntityHunterEnemyController>();
        var k = Play.Kikko(1f, 3f);
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Spawning));
        Assert.True(hunter.IsIntangible() && hunter.SpawningStateGameObject.active);
        Assert.True(World.Until(() => !Play.Is(hunter, EnemyController.BrainStates.Spawning), 60));
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Idle));
        EngineHost.Step();
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Wandering));
        Assert.Equal(1f, hunter.Agent.speed);
        Assert.Contains(GameObject.FindGameObjectsWithTag("FleePoint"), f => Vector3.Distance(f.transform.position, hunter.Agent.destination) < 0.01f);

        player.transform.position = hunter.transform.position + new Vector3(2f, 0f, 0f);
        EngineHost.Step();
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Chasing));
        Assert.Equal(player.transform, hunter.ChasedTransform);
        Assert.Equal(1.3f, hunter.Agent.speed);
        EngineHost.RunSeconds(0.7f);
        Assert.True(Vector3.Distance(hunter.transform.position, player.transform.position) < 1.5f);

        Play.Put(player, 6f, 5f);
        Play.Put(hunter, 11f, 1f);
        EngineHost.Step();
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Wandering));

        Play.Put(hunter, k.transform.position.x, 1f);
        EngineHost.Step();
        Assert.True(Play.Is(hunter, EnemyController.BrainStates.Chasing));
        Assert.Equal(k.transform, hunter.ChasedTransform);
    }

    // An enemy kills a tangible player; after the dying animation and the timeout it respawns intangible.
    [Fact]
    public void PlayerDiesAndRespawnsIntangible()
    {
        var player = World.Level();
        var hunter = World.Find<EntityHunterEnemyController>();
        EngineHost.RunSeconds(3.1f);
        Assert.False(player.IsIntangible());
        hunter.transform.position = player.transform.position;
        EngineHost.Frames(2);
        Assert.True(player.IsDead());
        Assert.True(player.DyingStateGameObject.active);
        Assert.Contains("[sound] Death", World.Log.ToString());
        EngineHost.RunSeconds(1.1f);
        Assert.Null(Play.Player);
        EngineHost.RunSeconds(1.8f);
        Assert.Null(Play.Player);
        EngineHost.RunSeconds(0.3f);
        Assert.Same(player, Play.Player);
        Play.AssertAt(6f, 5f, player);
        Assert.True(Play.Is(player, PlayerController.BrainStates.Jumping));
        Assert.True(player.IsIntangible());
    }

    // A teleporter sends the player to its linked one, heading its suggested way, without bouncing back.
    [Fact]
    public void TeleporterSendsThePlayerToItsLinkedOne()
    {
        var player = World.Level();
        Play.Put(player, 2f, 5f);
        player.SetDesiredDirection(Dir.Left);
        Assert.True(World.Until(() => player.transform.position.x > 6f, 30));
        Play.AssertAt(12f, 5f, player);
        EngineHost.RunSeconds(0.5f);
        Assert.Equal(Dir.Left, player.Motor.CurrentDirection);
        Assert.InRange(player.transform.position.x, 10f, 11.5f);
    }

    // Collecting the target number of items wins: HUD icons fill, the victory animation, then the victory screen.
    // The objective set again, after the level started or before (in a scene loaded ahead of a late HUD), completes once.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void CollectingTheTargetWins(bool objectiveSetBeforeStart)
    {
        Action setObjectiveAgain = () => World.Find<PlayerObjectiveCoordinator>().Objective = World.Find<PlayerObjectiveCoordinator>().Objective;
        var player = objectiveSetBeforeStart ? Play.LevelWithLateHud(Control.Touch, setObjectiveAgain) : World.Level();
        if (!objectiveSetBeforeStart)
            setObjectiveAgain();
        var completions = 0;
        player.Score.EntryAdded += (sender, args) => completions += args.ScoreEntryController.Category == "Completion" ? 1 : 0;
        var objective = World.Find<InGameHudController>().ObjectiveController;
        Assert.Equal(3, objective.TargetNumberOfItems);
        foreach (var kikko in World.All<KikkoController>().ToList())
        {
            Assert.Equal(player.Inventory.NumberOfItemsWithTag(LevelScenes.ItemTag), objective.NumberOfItemsCollected);
            kikko.SetCollectedByPlayer(player);
            EngineHost.RunSeconds(0.6f);
        }
        Assert.Equal(3, World.All<EnumeratedComponentController>().Count(c => c.name.StartsWith("ObjectiveIcon") && Play.VisibleIndex(c) == 1));
        Assert.True(Play.Is(player, PlayerController.BrainStates.Winning));
        Assert.Equal(1, completions);
        Assert.True(player.VictoryStateGameObject.active);
        Assert.Equal(0f, player.Lifetimer.TimeScale);
        Assert.DoesNotContain("VictoryScreen", EngineHost.LoadedScenes);
        EngineHost.RunSeconds(1.5f);
        Assert.Contains("VictoryScreen", EngineHost.LoadedScenes);
        Assert.Contains("[sound] LevelCompleted", World.Log.ToString());
    }

    // The lifetime running out loses: the gauge follows the lifetime, the defeat animation, then the failure screen.
    [Fact]
    public void LifetimeRunningOutLoses()
    {
        var player = World.Level();
        var needle = World.Find<InGameHudController>().LifetimeController.TimerGaugeTransform;
        player.Lifetimer.Time = 30f;
        EngineHost.Step();
        Assert.Equal(-1f, (needle.localRotation * Vector3.up).x, 2);
        player.Lifetimer.Time = 0.5f;
        EngineHost.RunSeconds(0.6f);
        Assert.True(Play.Is(player, PlayerController.BrainStates.Defeat));
        Assert.True(player.DefeatStateGameObject.active);
        Assert.Equal(-1f, (needle.localRotation * Vector3.up).y, 2);
        EngineHost.RunSeconds(1.6f);
        Assert.Contains("FailureScreen", EngineHost.LoadedScenes);
        Assert.Contains("[sound] GameOver", World.Log.ToString());
    }

    // Pause and resume by the button, Escape and application pause: time stops, the pause menu shows,
    // the player's events are unhooked; the application pause saves the preferences.
    [Theory]
    [InlineData("click 450 290", "click 240 250")]
    [InlineData("key Escape", "key Escape")]
    [InlineData("pause", "resume")]
    public void PauseAndResume(string pause, string resume)
    {
        var player = World.Level();
        var gameplay = World.Find<GameplayController>();
        var hud = World.Find<InGameHudController>();
        player.SetDesiredDirection(Dir.Left);
        var saves = World.Count("[prefs] saved");
        World.Run(pause, "frames 5");
        Assert.True(gameplay.Paused);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(hud.PauseMenuComponent.Hidden);
        Assert.True(hud.InGameHudComponent.Hidden);
        Assert.Null(EngineHost.GetField<EventHandler>(player, "DiedEvent"));
        var x = player.transform.position.x;
        EngineHost.Frames(10);
        Assert.Equal(x, player.transform.position.x);
        Assert.Equal(pause == "pause", World.Count("[prefs] saved") > saves);

        World.Run(resume, "frames 5");
        Assert.False(gameplay.Paused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(hud.PauseMenuComponent.Hidden);
        Assert.NotNull(EngineHost.GetField<EventHandler>(player, "DiedEvent"));
        Assert.True(player.transform.position.x < x);
    }

    // Home asks for confirmation, then returns to the title screen.
    [Fact]
    public void HomeAsksForConfirmationThenReturnsToTheTitle()
    {
        World.Level();
        var hud = World.Find<InGameHudController>();
        World.Run("key Escape", "click 240 210");
        Assert.True(EngineHost.GetField<UIComponent>(hud, "homeButtonComponent").Hidden);
        Assert.False(EngineHost.GetField<UIComponent>(hud, "homeButtonConfirmationComponent").Hidden);
        Assert.Contains("Level1", EngineHost.LoadedScenes);
        World.Run("click 240 210", "frames 30");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Titlescreen", AppController.SharedAppController.StartingMenuName);
        Assert.Contains("Titlescreen", EngineHost.LoadedScenes);
        Assert.DoesNotContain("Level1", EngineHost.LoadedScenes);
    }

    // The pause menu's option cycles change the settings and their icons; the pause icon opens the studio's page.
    [Fact]
    public void PauseMenuCyclesOptionsAndOpensTheStudioPage()
    {
        World.Level();
        var preferences = UserPreferencesContext.CurrentContext;
        var control = EngineHost.GetField<EnumeratedComponentController>(World.Find<InGameHudController>(), "controlSettingController");
        World.Run("key Escape", "click 300 160", "click 410 160");
        Assert.Equal(Control.VirtualDpad, preferences.ControlSetting);
        Assert.Equal(1, Play.VisibleIndex(control));
        Assert.Equal(LevelConfiguration.DifficultySetting.Normal, preferences.LevelDifficultySetting);
        World.Run("click 300 160", "click 300 160");
        Assert.Equal(Control.Touch, preferences.ControlSetting);
        Assert.Equal(0, Play.VisibleIndex(control));
        World.Run("click 240 40");
        Assert.Contains("[url] http://www.game-studio.example/", World.Log.ToString());
    }

    static VictoryScreenController Win(out PlayerController player)
    {
        World.Level();
        player = RecordsWorld.PlayToVictory();
        return World.Find<VictoryScreenController>();
    }

    // The victory screen fills the score lines per category and reveals them one by one in real time
    // (the last after a double delay), with one evaluation message and the total.
    [Fact]
    public void VictoryScreenRevealsScoreLinesInRealTime()
    {
        PlayerController player;
        var screen = Win(out player);
        var lines = EngineHost.GetField<List<ScoreComponentController>>(screen, "scoreComponents");
        var messages = EngineHost.GetField<List<GameObject>>(screen, "evaluationMessageGameObjects");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(1, messages.Count(m => m.active));
        var shown = new List<int>();
        EngineHost.RunSeconds(0.25f);
        for (var i = 0; i < 6; i++)
        {
            shown.Add(lines.Count(l => !l.Component.Hidden));
            EngineHost.RunSeconds(0.5f);
        }
        Assert.Equal(new[] { 0, 1, 2, 3, 3, 4 }, shown);
        Assert.Equal(300, lines[0].PointValue);
        Assert.Equal(player.Score.PointsTotal, lines[3].PointValue);
        Assert.Equal(lines[0].PointValue + lines[1].PointValue + lines[2].PointValue, lines[3].PointValue);
        Assert.Equal(player.Score.PointsTotal, screen.LevelTotalScore);
        Assert.Equal(4, World.Count("[sound] EvaluationLine"));
    }

    // Home, Replay and Next level load their scenes.
    [Theory]
    [InlineData("click 70 40", "MainMenu")]
    [InlineData("click 180 40", "Level1")]
    [InlineData("click 290 40", "Level2")]
    public void VictoryScreenButtonsLoadTheirScene(string click, string scene)
    {
        PlayerController player;
        Win(out player);
        var logged = World.Log.ToString().Length;
        World.Run(click, "frames 3");
        Assert.Contains("[scene] load " + scene, World.Log.ToString().Substring(logged));
        Assert.Equal(scene, EngineHost.LoadedScenes[0]);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("VictoryScreen", EngineHost.LoadedScenes);
    }

    // Share signs in with the stand-in account, then posts the score.
    [Fact]
    public void ShareSignsInThenPostsTheScore()
    {
        PlayerController player;
        var screen = Win(out player);
        Environment.SetEnvironmentVariable("FACEBOOK_STANDIN_USER", "42,Test Player,tester");
        World.Run("click 400 40", "frames 5");
        var log = World.Log.ToString();
        Assert.Contains("Facebook login with permissions", log);
        Assert.Contains("Successfully logged in to Facebook", log);
        var post = log.Split('\n').Single(s => s.StartsWith("Facebook dialog stream.publish"));
        Assert.Contains(screen.LevelTotalScore.ToString(), post);
        Assert.True(log.IndexOf("Successfully logged in") < log.IndexOf("Facebook dialog"));
    }
}
