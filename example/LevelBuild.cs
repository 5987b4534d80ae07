// The level's prefabs (player, kikko, bonuses, enemies, items, score entries, effects, HUD icons), as the engine's prefab assets would hold them.
using UnityEngine;

/// <summary>
/// Register fills these static fields. The level and HUD builders in LevelScenes read them when a
/// scene is built, and LevelScenes.Register calls this before registering any scene.
/// </summary>
public static class LevelPrefabs
{
    public static GameObject Player, Kikko, GraceBonus, SuperCaps, SightedEnemy, HunterEnemy, ObjectiveScore, ObjectiveIcon;

    public static void Register()
    {
        // The item, score and effect prefabs are made first, because the kikko and bonus prefabs
        // below take them as field values.
        var kikkoItem = Prefab("KikkoItem", go => Build.Add<InventoryItemController>(go, "inventoryTag", LevelScenes.ItemTag));
        var kikkoScore = Score("KikkoScore", "Kikkos", 100);
        var bonusScore = Score("BonusScore", "Bonus", 50);
        var superCapsEffect = Prefab("SuperCapsEffect", go => Build.Add<SuperCapsEffectController>(go));
        Player = Prefab("Player", BuildPlayer);
        Kikko = Prefab("Kikko", go =>
        {
            // A Kikko is an "Ally" that moves at speed 1.5, half the player's 3.
            Character(go, "Ally", 1.5f);
            // Each clip that ends with an event reports its finish through the Body's
            // AnimationEventDispatcher; "Kikko Walking" loops and has no event.
            Body(go, Build.Clip("Kikko Walking", 1f, WrapMode.Loop), Event("Kikko Spawning", 1f, "SpawningAnimationFinished"),
                Event("Kikko Collected", 0.5f, "CollectedAnimationFinished"), Event("Kikko Dying", 0.5f, "DyingAnimationFinished"));
            Build.Add<KikkoController>(go, "timeAwarded", 5f, "itemPrefab", kikkoItem, "scoreEntryPrefab", kikkoScore,
                "lookAtTarget", Build.Object("LookAt", go.transform).transform);
        });
        // The prefix builds the clip names, for example "GraceTimer_" gives "GraceTimer_Idle",
        // "GraceTimer_Spawning" and "GraceTimer_Collected".
        GraceBonus = Bonus<GraceTimeBonusController>("GraceBonus", "GraceTimer_", "graceInterval", 5f, "scoreEntryPrefab", bonusScore);
        SuperCaps = Bonus<SuperCapsController>("SuperCaps", "SuperCaps ", "empowerDuration", 8f, "scoreEntryPrefab", bonusScore, "effectPrefab", superCapsEffect);
        SightedEnemy = Prefab("SightedEnemy", go => Enemy<SightedEnemyController>(go, 5f, 1.6f));
        HunterEnemy = Prefab("HunterEnemy", go => Enemy<EntityHunterEnemyController>(go, 2.5f, 1.3f));
        // The objective score holds three entries, all in category "Completion": a composite on
        // the root, a per-second lifetime entry and a flat 500 points.
        ObjectiveScore = Prefab("ObjectiveScore", go =>
        {
            Build.Add<CompositeScoreEntryController>(go, "category", "Completion");
            Build.Add<PlayerLifetimeScoreEntryController>(Build.Object("Lifetime", go.transform), "category", "Completion", "pointsPerSecond", 10f, "modifiedByDifficulty", true);
            Build.Add<ConstantScoreEntryController>(Build.Object("Completed", go.transform), "category", "Completion", "pointsValue", 500, "modifiedByDifficulty", true);
        });
        // BuildPrefab is called directly here, not through Prefab, because Build.UI creates the
        // icon's root object itself.
        ObjectiveIcon = EngineHost.BuildPrefab(() =>
        {
            var icon = Build.UI("ObjectiveIcon", null, 0f, 0f, 20f, 20f);
            var empty = Build.UI("Empty", icon, 0f, 0f, 20f, 20f);
            Build.Label(empty, "o");
            var full = Build.UI("Full", icon, 0f, 0f, 20f, 20f);
            Build.Label(full, "*");
            // The list order sets the indices: 0 is the empty icon "o" and 1 is the full icon "*".
            Build.Add<EnumeratedComponentController>(icon.gameObject, "components", new System.Collections.Generic.List<UIComponent> { empty, full });
            return icon.gameObject;
        });
    }

    static GameObject Prefab(string name, System.Action<GameObject> build)
    {
        // The prefab's root object gets the given name; the build action adds its parts, and the
        // root is handed back to BuildPrefab.
        return EngineHost.BuildPrefab(() =>
        {
            var go = Build.Object(name);
            build(go);
            return go;
        });
    }

    static GameObject Score(string name, string category, int points)
    {
        return Prefab(name, go => Build.Add<ConstantScoreEntryController>(go, "category", category, "pointsValue", points, "modifiedByDifficulty", true));
    }

    /// <summary>A clip whose end event goes through the AnimationEventDispatcher as object name + message.</summary>
    static AnimationClip Event(string name, float length, string message)
    {
        // Every such clip calls OnAnimationEvent at its last moment, with the message as its
        // string parameter.
        return Build.Clip(name, length, WrapMode.Once, "OnAnimationEvent", message);
    }

    /// <summary>A tagged trigger box a little smaller than a grid cell, so corridor walls beside it are never touched.</summary>
    static void Character(GameObject go, string tag, float speed)
    {
        go.tag = tag;
        Build.Box(go, new Vector3(0.8f, 1f, 0.8f), true);
        // Enemies pass speed 0 and get no CharacterMotor, because they move with a NavMeshAgent
        // instead.
        if (speed > 0f)
        {
            Build.Add<CharacterMotor>(go, "speed", speed);
        }
    }

    static void Body(GameObject go, params AnimationClip[] clips)
    {
        var body = Build.Object("Body", go.transform);
        Build.Animation(body, clips);
        Build.Add<AnimationEventDispatcher>(body);
    }

    /// <summary>A state object: its default clip loops, or ends with name + "AnimationDidFinish" sent up to the owner.</summary>
    static GameObject State(GameObject owner, string name, string clip, float length)
    {
        var state = Build.Object(name, owner.transform);
        // Clips whose names end in "Jumping" loop with no event and no dispatcher. Any other clip
        // plays once and then reports "AnimationDidFinish"; for example "Player Dying" finishes
        // after 1 second.
        if (clip.EndsWith("Jumping"))
        {
            Build.Animation(state, Build.Clip(clip, length, WrapMode.Loop));
        }
        else
        {
            Build.Animation(state, Event(clip, length, "AnimationDidFinish"));
            Build.Add<AnimationEventDispatcher>(state);
        }
        return state;
    }

    static void BuildPlayer(GameObject go)
    {
        Character(go, "Player", 3f);
        // The intangibility timer sits on a child object and counts down;
        // respawnIntangibilityTimeout gives it 3 seconds after a respawn.
        var intangibility = Build.Add<Timer>(Build.Object("IntangibilityTimer", go.transform), "countingDown", true);
        Build.Add<PlayerController>(go, "intangibilityTimer", intangibility, "respawnIntangibilityTimeout", 3f,
            "dyingStateGameObject", State(go, "Dying", "Player Dying", 1f),
            "jumpingStateGameObject", State(go, "Jumping", "Player Jumping", 0.5f),
            "victoryStateGameObject", State(go, "Victory", "Player Victory", 1.5f),
            "defeatStateGameObject", State(go, "Defeat", "Player Defeat", 1.5f),
            "lookAtTarget", Build.Object("LookAt", go.transform).transform);
    }

    static GameObject Bonus<T>(string name, string clipPrefix, params object[] fields) where T : AllyController
    {
        return Prefab(name, go =>
        {
            go.tag = "Ally";
            // A bonus box is 0.6 wide against a character's 0.8. A bonus gets no CharacterMotor,
            // so it has no motor to move it.
            Build.Box(go, new Vector3(0.6f, 1f, 0.6f), true);
            Body(go, Build.Clip(clipPrefix + "Idle", 1f, WrapMode.Loop), Event(clipPrefix + "Spawning", 1f, "SpawningAnimationFinished"),
                Event(clipPrefix + "Collected", 0.5f, "CollectedAnimationFinished"));
            // The caller's name/value pairs go straight to the controller T, for example
            // graceInterval 5 or empowerDuration 8.
            Build.Add<T>(go, fields);
        });
    }

    static void Enemy<T>(GameObject go, float detectionDistance, float chasingSpeed) where T : EnemyController
    {
        Character(go, "Enemy", 0f);
        Build.Add<NavMeshAgent>(go);
        // Three speed configurations sit on child objects named Wandering, Chasing and Fleeing.
        // Only the chasing speed differs by enemy: 1.6 for the sighted enemy and 1.3 for the
        // hunter.
        Build.Add<EnemyNavMeshAgentConfig>(Build.Object("Wandering", go.transform), "maxSpeed", 1f, "maxAcceleration", 8f);
        Build.Add<EnemyNavMeshAgentConfig>(Build.Object("Chasing", go.transform), "maxSpeed", chasingSpeed, "maxAcceleration", 8f);
        Build.Add<EnemyNavMeshAgentConfig>(Build.Object("Fleeing", go.transform), "maxSpeed", 1.4f, "maxAcceleration", 8f);
        // detectionDistance is 5 for the sighted enemy and 2.5 for the hunter.
        Build.Add<T>(go, "playerDetectionDistance", detectionDistance, "spawningAnimationDuration", 1.5f,
            "spawningStateGameObject", State(go, "Spawning", "Enemy Spawning", 1f),
            "jumpingStateGameObject", State(go, "Jumping", "Enemy Jumping", 0.5f),
            "dyingStateGameObject", State(go, "Dying", "Enemy Dying", 1f));
    }
}
