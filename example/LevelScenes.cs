// The level scenes, the in-game HUD and the victory and failure screens, as the engine's scene files would hold them.
using System.Collections.Generic;
using UnityEngine;

public static class LevelScenes
{
    /// <summary>
    /// Every name is registered to the same BuildLevel, so both levels get this one maze.
    /// </summary>
    public static readonly string[] LevelNames = { "Level1", "Level2" };
    /// <summary>
    /// The kikko item prefab and the level objective share this tag, which is how collected kikkos
    /// are counted toward the objective.
    /// </summary>
    public const string ItemTag = "Kikko";

    /// <summary>The maze on the x-z plane, top row first (z = 8 .. 0), one unit a cell: # wall, A/B linked teleporters,
    /// P player, K/L/M kikkos, G grace bonus, S super caps, E sighted enemy, H hunter enemy; flee points at S, G, E, H, P.</summary>
    static readonly string[] Maze =
    {
        " ############# ",
        " #S....#....G# ",
        " #.###.#.###.# ",
        "#A.....P..M..B#",
        " #.###.#.###.# ",
        " #K....#....L# ",
        " #.###.#.###.# ",
        " #E.........H# ",
        " ############# ",
    };

    public static void Register()
    {
        // One random sequence for every run, so a command file replays the same game.
        Random.seed = 7;
        // The prefabs are created once, here. The scene builders are only stored below and read
        // the prefab fields when a scene is built.
        LevelPrefabs.Register();
        foreach (var levelName in LevelNames)
        {
            EngineHost.RegisterScene(levelName, BuildLevel);
        }
        EngineHost.RegisterScene("InGameHUD", BuildHud);
        // The two screens share one builder, and the flag selects their messages, score lines and
        // buttons.
        EngineHost.RegisterScene("VictoryScreen", () => BuildScoreScreen("VictoryScreen", true));
        EngineHost.RegisterScene("FailureScreen", () => BuildScoreScreen("FailureScreen", false));
    }

    /// <summary>World position of a maze cell; x = column - 1 so the left teleporter stands at x = 0.</summary>
    static Vector3 Cell(char mark)
    {
        // Rows are scanned top-down and the first match wins. For example, 'P' is in row 3, column
        // 7, giving (6, 0, 9 - 1 - 3) = (6, 0, 5), and 'A' in column 1 gives x = 0.
        for (var row = 0; row < Maze.Length; row++)
        {
            var column = Maze[row].IndexOf(mark);
            if (column >= 0)
            {
                return new Vector3(column - 1, 0f, Maze.Length - 1 - row);
            }
        }
        // A mark that is not in the maze yields the origin.
        return Vector3.zero;
    }

    #region Level
    static void BuildLevel()
    {
        var maze = Build.Object("Maze").transform;
        for (var row = 0; row < Maze.Length; row++)
        {
            var line = Maze[row];
            // Each horizontal run of '#' becomes a single wall box. For the top row "
            // ############# ", the run is columns 1..13, so the wall is centred at x = (1 + 13) /
            // 2 - 1 = 6, z = 8, and is 13 long.
            for (var start = 0; start < line.Length; start++)
            {
                if (line[start] != '#')
                {
                    continue;
                }
                var end = start;
                while (end + 1 < line.Length && line[end + 1] == '#')
                {
                    end++;
                }
                Build.Wall("Wall", maze, new Vector3((start + end) * 0.5f - 1f, 0f, Maze.Length - 1 - row), new Vector3(end - start + 1, 1f, 1f));
                // Setting start to the run's end lets the loop's increment step past the whole
                // run, so no cell gets two walls.
                start = end;
            }
        }
        // Every flee point is an empty object tagged "FleePoint" at one of the listed cells.
        foreach (var fleePoint in new[] { 'S', 'G', 'E', 'H', 'P' })
        {
            Build.Object("FleePoint", maze, Cell(fleePoint)).tag = "FleePoint";
        }
        // Each teleporter suggests the direction pointing into the maze: A stands on the left edge
        // and suggests Right, and B suggests Left.
        var teleporterA = Teleporter(maze, 'A', CharacterMotor.Direction.Right);
        var teleporterB = Teleporter(maze, 'B', CharacterMotor.Direction.Left);
        // The link is set in both directions, and only after both teleporters exist, because each
        // one needs the other.
        Build.Set(teleporterA, "linkedTeleporter", teleporterB);
        Build.Set(teleporterB, "linkedTeleporter", teleporterA);

        var gameplay = Build.Object("Gameplay");
        var root = gameplay.transform;
        // maxTime and time are both 60, so the lifetimer starts full and counts down from 60
        // seconds.
        var lifetimer = Build.Add<Timer>(Build.Object("Lifetimer", root), "countingDown", true, "maxTime", 60f, "time", 60f);
        var graceTimer = Build.Add<Timer>(Build.Object("GraceTimer", root), "countingDown", true);
        // The target of 3 items matches the three kikko nodes K, L and M.
        var objective = Build.Add<ItemCollectionObjectiveController>(Build.Object("Objective", root), "targetNumberOfItems", 3, "inventoryTag", ItemTag);

        var players = Spawner<PlayerSpawnController>(root, "PlayerSpawn", LevelPrefabs.Player, 'P', "respawnTimeout", 2f);
        // All player coordinators sit on the player spawner's object. Between them they wire
        // touch, pad and tilt input, the two timers, the objective and the score to the spawned
        // player.
        Build.Add<PlayerModelTouchCoordinator>(players);
        Build.Add<PlayerModelUIInputCoordinator>(players);
        Build.Add<PlayerModelAccelerometerCoordinator>(players);
        Build.Add<PlayerTimerCoordinator>(players, "playerLifetimer", lifetimer, "playerGraceTimer", graceTimer);
        Build.Add<PlayerObjectiveCoordinator>(players, "objective", objective, "objectiveCompletedScorePrefab", LevelPrefabs.ObjectiveScore);
        Build.Add<PlayersScoreCoordinator>(players);

        Spawner<AllySpawnController>(root, "GraceSpawn", LevelPrefabs.GraceBonus, 'G', "respawnTimeout", 10f);
        Spawner<AllySpawnController>(root, "SuperCapsSpawn", LevelPrefabs.SuperCaps, 'S', "respawnTimeout", 15f);
        Spawner<EnemySpawnController>(root, "EnemySpawn", LevelPrefabs.SightedEnemy, 'E', "respawnTimeout", 4f);
        // Built before the kikko spawner so it updates first (a script execution order): its hunter listens
        // before the first kikkos are announced.
        var hunters = Spawner<EntityHunterEnemySpawnController>(root, "HunterSpawn", LevelPrefabs.HunterEnemy, 'H', "respawnTimeout", 4f);
        // The '\0' mark skips the plain node, and the three KikkoSpawnNode nodes below take its
        // place, each with its own starting direction and rotation rule.
        var kikkos = Spawner<AllySpawnController>(root, "KikkoSpawn", LevelPrefabs.Kikko, '\0', "respawnTimeout", 3f);
        Node<KikkoSpawnNode>(kikkos, 'K', "startingDirection", CharacterMotor.Direction.Right, "rotationConstraint", KikkoController.Rotation.None);
        Node<KikkoSpawnNode>(kikkos, 'L', "startingDirection", CharacterMotor.Direction.Left, "rotationConstraint", KikkoController.Rotation.Clockwise);
        Node<KikkoSpawnNode>(kikkos, 'M', "startingDirection", CharacterMotor.Direction.Right, "rotationConstraint", KikkoController.Rotation.None);
        // The hunter's prey is set only here, after the kikko spawner exists.
        Build.Set(hunters.GetComponent<EntityHunterEnemySpawnController>(), "preyEntitySpawnController", kikkos.GetComponent<AllySpawnController>());

        // There are three factors, the same count as the HUD's three difficulty labels.
        Build.Add<GameplayController>(gameplay, "difficultyFactors", new[] { 1f, 1.5f, 2f });
    }

    static TeleporterController Teleporter(Transform maze, char mark, CharacterMotor.Direction suggestedDirection)
    {
        var teleporter = Build.Object("Teleporter" + mark, maze, Cell(mark));
        teleporter.tag = "Teleporter";
        // The teleporter box is 0.5, smaller than a character's 0.8.
        Build.Box(teleporter, new Vector3(0.5f, 1f, 0.5f), true);
        return Build.Add<TeleporterController>(teleporter, "suggestedDirection", suggestedDirection);
    }

    /// <summary>A spawn controller with its prefab and, unless mark is '\0', one plain node at that cell.</summary>
    static GameObject Spawner<T>(Transform parent, string name, GameObject prefab, char mark, params object[] fields) where T : EntitySpawnController
    {
        var spawner = Build.Object(name, parent);
        // The prefab is set after the caller's fields, so an "entityPrefab" pair among those
        // fields would be replaced here.
        Build.Set(Build.Add<T>(spawner, fields), "entityPrefab", prefab);
        if (mark != '\0')
        {
            Node<EntitySpawnNode>(spawner, mark);
        }
        return spawner;
    }

    static void Node<T>(GameObject spawner, char mark, params object[] fields) where T : EntitySpawnNode
    {
        // Each node is named "Node" plus its mark, for example "NodeK", and sits at that mark's
        // cell.
        Build.Add<T>(Build.Object("Node" + mark, spawner.transform, Cell(mark)), fields);
    }
    #endregion

    #region HUD
    static void BuildHud()
    {
        // The HUD fills a 480×320 screen centred at (240, 160). Every x and y below is an absolute
        // screen pixel, not an offset from the parent.
        var window = Build.Root("InGameHUD", 240f, 160f, 480f, 320f);
        // The window object receives every button and pad message, and it also holds the three HUD
        // controllers added at the end.
        var receiver = window.gameObject;
        var hud = Build.UI("Hud", window, 240f, 160f, 480f, 320f);
        // The pause menu covers the whole window and starts hidden.
        var pause = Build.UI("PauseMenu", window, 240f, 160f, 480f, 320f, "hidden", true);

        // The arrow options are built in the order up, right, down, left, and that order sets
        // their indices 0 to 3.
        var arrows = Build.UI("ArrowIcons", hud, 420f, 30f, 30f, 30f, "hidden", true);
        Build.Add<EnumeratedComponentController>(arrows.gameObject, "components", Options(arrows, 420f, 30f, 30f, "^", ">", "v", "<"));
        var gauge = Build.UI("Gauge", hud, 40f, 280f, 60f, 60f);
        Build.Label(gauge, "Time");
        // The needle is the object InGameLifetimeController turns; its tip sits 25 pixels up from
        // the gauge centre.
        var needle = Build.Object("Needle", gauge.ContentTransform);
        Build.Object("Tip", needle.transform, new Vector3(0f, 25f, 0f));
        var inventory = HudText<TextController>("Inventory", hud, 110f, "Kikkos");
        var icons = Build.UI("Objective", hud, 240f, 250f, 120f, 80f);
        // The hidden placeholder is handed to InGameObjectiveController as iconPlaceholder, next
        // to the icon container and icon prefab.
        var placeholder = Build.UI("Placeholder", icons, 240f, 290f, 20f, 20f, "hidden", true);
        var pad = Build.UI("Pad", hud, 70f, 80f, 120f, 120f);
        Build.Add<UIControl>(pad.gameObject);
        var up = Build.UI("Up", pad, 70f, 120f, 40f, 40f);
        var left = Build.UI("Left", pad, 30f, 80f, 40f, 40f);
        var down = Build.UI("Down", pad, 70f, 40f, 40f, 40f);
        var right = Build.UI("Right", pad, 110f, 80f, 40f, 40f);
        // The pad fires on MouseDownInside, when pressed, while buttons made by Build.Button fire
        // on release inside.
        Build.Action(receiver, pad.gameObject, "ControlPadDidInteract", UIControl.State.MouseDownInside);
        Build.Button("PauseButton", hud, 450f, 290f, 40f, 40f, receiver, "PauseButtonDidInteract", "||");
        var score = HudText<ScoreTextController>("Score", hud, 370f, "Score");
        var tiltIcon = Build.UI("TiltIcon", hud, 460f, 30f, 30f, 30f);
        Build.Label(tiltIcon, "Tilt");
        var touchIcon = Build.UI("TouchIcon", hud, 380f, 30f, 30f, 30f);
        Build.Label(touchIcon, "Touch");
        var touchHand = Build.UI("TouchHand", hud, 340f, 30f, 30f, 30f);
        Build.Label(touchHand, "Hand");

        var title = Build.Text("Title", pause, 240f, 295f, 200f, 30f);
        Build.Button("Resume", pause, 240f, 250f, 120f, 30f, receiver, "PauseButtonDidInteract", "Resume");
        var home = Build.Button("Home", pause, 240f, 210f, 120f, 30f, receiver, "HomeButtonDidInteract", "Home");
        // The home button and its confirmation share one position and size.
        var homeConfirmation = Build.Button("HomeConfirm", pause, 240f, 210f, 120f, 30f, receiver, "HomeButtonConfirmationDidInteract", "Sure?");
        var sound = Toggle("Sound", pause, 80f, receiver, "CycleSoundOptions", "Sound off", "Sound on");
        var music = Toggle("Music", pause, 190f, receiver, "CycleMusicOptions", "Music off", "Music on");
        var control = Toggle("Control", pause, 300f, receiver, "CycleControlSetting", "Swipe", "Pad", "Tilt");
        var difficulty = Toggle("Difficulty", pause, 410f, receiver, "CycleDifficultySetting", "Easy", "Normal", "Hard");
        var levelName = Build.Text("LevelName", pause, 140f, 100f, 160f, 30f);
        var bestScore = Build.Text("BestScore", pause, 340f, 100f, 160f, 30f);
        // The "StudioIcon" button sends "PauseIconTapped" to the window.
        Build.Button("StudioIcon", pause, 240f, 40f, 60f, 40f, receiver, "PauseIconTapped", "Studio");

        Build.Add<InGameLifetimeController>(receiver, "timerGaugeTransform", needle.transform);
        Build.Add<InGameObjectiveController>(receiver, "iconContainer", icons, "iconPlaceholder", placeholder, "iconPrefab", LevelPrefabs.ObjectiveIcon, "iconAngleDistance", 20f);
        Build.Add<InGameHudController>(receiver, "window", window, "inGameHudComponent", hud, "pauseMenuComponent", pause,
            "inventoryTextController", inventory, "scoreTextController", score,
            "upButtonComponent", up, "leftButtonComponent", left, "downButtonComponent", down, "rightButtonComponent", right,
            "homeButtonComponent", home.GetComponent<UIComponent>(), "homeButtonConfirmationComponent", homeConfirmation.GetComponent<UIComponent>(),
            "tiltControlIcon", tiltIcon, "touchControlIcon", touchIcon, "directionArrowIcons", arrows.GetComponent<EnumeratedComponentController>(),
            "touchControlHand", touchHand, "soundOptionsController", sound, "musicOptionsController", music, "OptionsPanelTitleText", title,
            "controlSettingController", control, "difficultySettingController", difficulty, "levelNameText", levelName, "levelBestScoreText", bestScore);
    }

    static T HudText<T>(string name, UIComponent parent, float x, string text) where T : UITextController
    {
        // Every HUD text sits in the top row at y = 300 and is 80×20. Its TextMesh goes on the
        // panel's content, with the given controller type beside it.
        var content = Build.UI(name, parent, x, 300f, 80f, 20f).ContentTransform.gameObject;
        Build.Add<TextMesh>(content).text = text;
        return Build.Add<T>(content);
    }

    /// <summary>One child component a value, all at the same place, each with its label.</summary>
    static List<UIComponent> Options(UIComponent parent, float x, float y, float w, params string[] labels)
    {
        // Every option gets the same rectangle, so the list's order alone sets each option's
        // index.
        var options = new List<UIComponent>();
        foreach (var label in labels)
        {
            var option = Build.UI(label, parent, x, y, w, 30f);
            Build.Label(option, label);
            options.Add(option);
        }
        return options;
    }

    /// <summary>A button cycling a setting, its icons an EnumeratedComponentController of options.</summary>
    static EnumeratedComponentController Toggle(string name, UIComponent parent, float x, GameObject receiver, string message, params string[] labels)
    {
        // Every toggle sits at y = 160 and is 100 wide; its options are placed on top of the
        // button and go under its panel.
        var button = Build.Button(name, parent, x, 160f, 100f, 30f, receiver, message);
        var component = button.GetComponent<UIComponent>();
        return Build.Add<EnumeratedComponentController>(button.gameObject, "components", Options(component, x, 160f, 100f, labels));
    }
    #endregion

    #region Victory and failure screens
    static void BuildScoreScreen(string name, bool victory)
    {
        var root = Build.Root(name, 240f, 160f, 480f, 320f);
        var receiver = root.gameObject;
        var messages = new List<GameObject>();
        // The victory screen has three messages and the failure screen one, named "Message0",
        // "Message1" and so on.
        foreach (var message in victory ? new[] { "Great!", "Well done!", "Nice run!" } : new[] { "Time is up!" })
        {
            var messageComponent = Build.UI("Message" + messages.Count, root, 240f, 290f, 200f, 30f);
            Build.Label(messageComponent, message);
            messages.Add(messageComponent.gameObject);
        }
        var lines = new List<ScoreComponentController>();
        UITextController completionText = null;
        if (victory)
        {
            // Category lines appear only on victory; the Total line, for "Uncategorized", is
            // always built, last.
            Line(root, lines, "Kikkos", "Kikkos");
            Line(root, lines, "Bonus", "Bonus");
            completionText = Line(root, lines, "Completion", "Completion");
        }
        var totalText = Line(root, lines, "Uncategorized", "Total");
        string[,] buttons = { { "Home", "MainMenuButtonWasTapped" }, { "Replay", "ReplayButtonWasTapped" }, { "Next", "NextLevelButtonWasTapped" }, { "Share", "FacebookButtonWasTapped" } };
        UIComponent shareButton = null;
        // Victory builds all four buttons and failure only Home and Replay. shareButton ends as
        // the last one built, which is Share on victory and Replay on failure, so failure passes
        // null below.
        for (var i = 0; i < (victory ? 4 : 2); i++)
        {
            // With a step of 110 pixels, the buttons sit at x = 70, 180, 290 and 400.
            shareButton = Build.Button(buttons[i, 0], root, 70f + i * 110f, 40f, 100f, 40f, receiver, buttons[i, 1], buttons[i, 0]).GetComponent<UIComponent>();
        }
        Build.Add<VictoryScreenController>(receiver, "evaluationMessageGameObjects", messages, "scoreComponents", lines,
            "CompletionScoreText", completionText, "TotalScoreText", totalText, "FacebookButton", victory ? shareButton : null);
    }

    /// <summary>A score line: its label text and its value text; returns the label.</summary>
    static UITextController Line(UIComponent root, List<ScoreComponentController> lines, string category, string label)
    {
        // Lines step down 30 pixels each: y = 240, 210, 180 and 150 on victory, while the lone
        // Total line on failure sits at 240.
        var y = 240f - lines.Count * 30f;
        var line = Build.UI("Line" + lines.Count + label, root, 240f, y, 300f, 25f);
        var labelText = Build.Label(line, label);
        // The value text starts at "0" and sits at x = 340, right of the label, under the line's
        // panel.
        var value = Build.Text("Value", line, 340f, y, 80f, 25f, "0");
        lines.Add(Build.Add<ScoreComponentController>(line.gameObject, "scoreCategory", category, "component", line, "pointValueText", value));
        return labelText;
    }
    #endregion
}
