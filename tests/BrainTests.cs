// Rules that playing a level rests on: player and enemy brain transitions, pointer dead zone and angle bands, tilt per screen
// orientation, the kikko turning rule, kikko spawn nodes and hunted prey; driven on the example level's own objects.
using System.Linq;
using UnityEngine;
using Xunit;
using Dir = CharacterMotor.Direction;
using P = PlayerController.BrainStates;
using E = EnemyController.BrainStates;

public class BrainTests
{
    // The brain after an event, and whether it lets input steer (only jumping and empowered do).
    [Theory]
    [InlineData(P.Jumping, "enemy", P.Dead)]
    [InlineData(P.Jumping, "enemy while intangible", P.Jumping)]
    [InlineData(P.Empowered, "enemy", P.Empowered)]
    [InlineData(P.Dead, "enemy", P.Dead)]
    [InlineData(P.Jumping, "power", P.Empowered)]
    [InlineData(P.Empowered, "power end", P.Jumping)]
    [InlineData(P.Dead, "power", P.Dead)]
    [InlineData(P.Jumping, "complete", P.Winning)]
    [InlineData(P.Empowered, "fail", P.Defeat)]
    public void PlayerBrainTransitions(P start, string happening, P expected)
    {
        var player = World.Level();
        var enemy = World.Find<EntityHunterEnemyController>();
        // Idle keeps the enemy tangible, so the collision counts.
        enemy.Brain = enemy.Brains[E.Idle];
        // The real power-up path, so its timers run as in play, not just the brain swap.
        if (start == P.Empowered)
            player.BeginSuperPower(8f);
        else
            player.Brain = player.Brains[start];
        // Intangibility is 5 s while empowered or for the "intangible" case, and 0 otherwise, so a
        // plain hit kills a jumping player.
        player.IntangibilityTimer.Time = start == P.Empowered || happening.EndsWith("intangible") ? 5f : 0f;

        if (happening.StartsWith("enemy")) player.DidCollideWithEnemyGameObject(enemy.gameObject);
        if (happening == "power") player.BeginSuperPower(8f);
        if (happening == "power end") player.EndSuperPower();
        if (happening == "complete") player.ObjectiveDidComplete(null);
        if (happening == "fail") player.ObjectiveDidFail(null);

        Assert.True(Play.Is(player, expected), "brain " + player.Brain);
        // Only an empowered player kills the enemy it touches.
        Assert.Equal(start == P.Empowered && happening == "enemy", Play.Is(enemy, E.Dead));
        // Leaving the empowered state must clear intangibility, or the player would stay immune
        // after the power ends.
        if (start == P.Empowered && expected != P.Empowered)
            Assert.Equal(0f, player.IntangibilityTimer.Time, 3);
        // Stopped first, so the direction read back comes only from SetDesiredDirection.
        player.Motor.StopMotion();
        player.SetDesiredDirection(Dir.Left);
        Assert.Equal(expected == P.Jumping || expected == P.Empowered ? Dir.Left : Dir.None, player.Motor.DesiredDirection);
    }

    /// <summary>The level with the hunter (detection 2.5) at its node, having recorded (11,3) on its way there.</summary>
    static EntityHunterEnemyController Hunter(out PlayerController player)
    {
        player = World.Level();
        var hunter = World.Find<EntityHunterEnemyController>();
        // The update at (11,3) records the point the hunter returns to when it bumps something;
        // EnemyCollisions expects (11,0,3).
        Play.Put(hunter, 11f, 3f);
        hunter.Update();
        Play.Put(hunter, 11f, 1f);
        return hunter;
    }

    [Theory]
    [InlineData(E.Spawning, "spawning ends", E.Idle)]
    [InlineData(E.Idle, "update", E.Wandering)]
    [InlineData(E.Wandering, "power", E.Fleeing)]
    [InlineData(E.Dead, "power", E.Dead)]
    [InlineData(E.Fleeing, "power end", E.Idle)]
    [InlineData(E.Dead, "power end", E.Dead)]
    [InlineData(E.Wandering, "player near", E.Chasing)]
    [InlineData(E.Wandering, "dead player near", E.Chasing)]   // kikko L, 2 units away, instead
    [InlineData(E.Chasing, "player far", E.Wandering)]
    [InlineData(E.Chasing, "player gone", E.Wandering)]
    [InlineData(E.Dead, "dying ends", E.Dead)]
    public void EnemyBrainTransitions(E start, string happening, E expected)
    {
        PlayerController player;
        var hunter = Hunter(out player);
        // Player at (9,1), 2 units from the hunter at (11,1), inside its 2.5 detection.
        Play.Put(player, 9f, 1f);
        hunter.ChasedTransform = player.transform;
        hunter.Brain = hunter.Brains[start];
        var near = happening.EndsWith("near") || happening == "player gone";
        // Near is (9,1), 2 units away. Far is (6,5), √(25+16) ≈ 6.4 units away. "Player gone"
        // stays near, so only the deactivation can end the chase.
        Play.Put(player, near ? 9f : 6f, near ? 1f : 5f);
        var died = false;
        hunter.Died += (s, e) => died = true;

        if (happening == "spawning ends") hunter.SpawningAnimationDidFinish();
        if (happening == "dying ends") hunter.DyingAnimationDidFinish();
        if (happening == "power") player.BeginSuperPower(8f);
        if (happening == "power end") player.EndSuperPower();
        // A dead player is not prey; the kikko at (11,3), also 2 units away, is chased instead.
        if (happening.StartsWith("dead")) player.Brain = player.Brains[P.Dead];
        if (happening == "player gone") player.gameObject.SetActiveRecursively(false);
        if (happening == "update" || happening.StartsWith("player") || happening.StartsWith("dead")) hunter.Update();

        Assert.True(Play.Is(hunter, expected), "brain " + hunter.Brain);
        Assert.Equal(happening == "dying ends", died);
        Assert.Equal(expected == E.Spawning || expected == E.Dead, hunter.IsIntangible());
        if (expected == E.Chasing)
            Assert.Equal(happening == "player near" ? player.transform : Play.Kikko(11f, 3f).transform, hunter.ChasedTransform);
    }

    // Bumping: a wandering or chasing enemy heads back where it came from (a chasing one wanders); kikkos die
    // unless the enemy flees or is intangible (dead).
    [Theory]
    [InlineData(E.Wandering, "Enemy", true)]
    [InlineData(E.Chasing, "Enemy", true)]
    [InlineData(E.Fleeing, "Enemy", false)]
    [InlineData(E.Wandering, "Ally", true)]
    [InlineData(E.Fleeing, "Ally", false)]
    [InlineData(E.Dead, "Ally", false)]
    public void EnemyCollisions(E start, string tag, bool reacts)
    {
        PlayerController player;
        var hunter = Hunter(out player);
        var kikko = Play.Kikko(9f, 5f);
        hunter.ChasedTransform = player.transform;
        hunter.Brain = hunter.Brains[start];
        // Taken before the bump, so a non-reacting enemy can be shown to keep its destination.
        var destination = hunter.Agent.destination;
        var other = tag == "Enemy" ? (Component)World.Find<SightedEnemyController>() : kikko;

        hunter.OnTriggerEnter(other.collider);

        if (tag == "Ally")
            Assert.Equal(reacts, kikko.IsBeingCollected());
        else
        {
            // A reacting enemy heads back to (11,3), the point Hunter recorded.
            Assert.Equal(reacts ? new Vector3(11f, 0f, 3f) : destination, hunter.Agent.destination);
            Assert.True(Play.Is(hunter, start == E.Chasing ? E.Wandering : start));
        }
    }

    // A sighted enemy chases only a player straight ahead, within its detection distance, with nothing between.
    [Theory]
    [InlineData(1f, 1f, 1f, 0f, 4f, 1f, true)]
    [InlineData(1f, 1f, -1f, 0f, 4f, 1f, false)]   // facing away
    [InlineData(1f, 1f, 1f, 0f, 7f, 1f, false)]    // beyond 5 units
    [InlineData(4f, 1f, 0f, 1f, 4f, 3f, false)]    // a wall between
    public void SightedEnemyChasesOnlyInSight(float x, float z, float faceX, float faceZ, float playerX, float playerZ, bool chases)
    {
        var player = World.Level();
        var sighted = World.Find<SightedEnemyController>();
        sighted.Brain = sighted.Brains[E.Wandering];
        Play.Put(sighted, x, z);
        sighted.transform.rotation = Quaternion.LookRotation(new Vector3(faceX, 0f, faceZ));
        Play.Put(player, playerX, playerZ);
        sighted.Update();
        Assert.Equal(chases, Play.Is(sighted, E.Chasing));
    }

    // A hunter skips a kikko in range while it is gone and chases it once it has respawned.
    [Fact]
    public void HunterChasesRespawnedKikkos()
    {
        PlayerController player;
        var hunter = Hunter(out player);
        var l = Play.Kikko(11f, 3f);
        var spawner = KikkoSpawner();
        l.SetCollectedByEnemy(hunter);
        // 0.6 s lets the collection finish and deactivate the kikko.
        EngineHost.RunSeconds(0.6f);
        Assert.False(l.gameObject.active);
        hunter.Brain = hunter.Brains[E.Wandering];
        hunter.Update();
        Assert.True(Play.Is(hunter, E.Wandering));

        spawner.SpawnEntityAtNode(spawner.GetComponentsInChildren<KikkoSpawnNode>().First(n => n.transform.position.x == 11f));
        Assert.True(l.gameObject.active);
        hunter.Update();
        Assert.True(Play.Is(hunter, E.Chasing));
        Assert.Equal(l.transform, hunter.ChasedTransform);
    }

    static AllySpawnController KikkoSpawner()
    {
        return World.All<AllySpawnController>().First(s => s.GetComponentInChildren<KikkoSpawnNode>() != null);
    }

    // A kikko spawn node refuses while its kikko lives; once it is gone, the pooled kikko comes back there.
    [Fact]
    public void KikkoNodeSpawnsOnlyWhenFree()
    {
        World.Level();
        var spawner = KikkoSpawner();
        var node = spawner.GetComponentsInChildren<KikkoSpawnNode>().First(n => n.transform.position.x == 1f);
        var k = Play.Kikko(1f, 3f);
        var kikkos = EngineHost.SceneObjects.Count(go => go.GetComponent<KikkoController>() != null);
        // Moved off the node but still alive, so the spawn must be refused and the kikko stays at
        // x = 3.
        Play.Put(k, 3f, 3f);
        spawner.SpawnEntityAtNode(node);
        Assert.Equal(3f, k.transform.position.x);
        k.SetCollectedByEnemy(null);
        EngineHost.RunSeconds(0.6f);
        Assert.False(k.gameObject.active);
        spawner.SpawnEntityAtNode(node);
        Assert.True(k.gameObject.active);
        Play.AssertAt(1f, 3f, k);
        // Same count: the node reuses the pooled kikko and does not instantiate another.
        Assert.Equal(kikkos, EngineHost.SceneObjects.Count(go => go.GetComponent<KikkoController>() != null));
    }

    // Swipes measured from the touch's start: 30 px dead zone, bands 35° either side of the axes, each axis clamped to 180 px.
    [Theory]
    [InlineData(-100f, 0f, Dir.Left)]
    [InlineData(0f, -100f, Dir.Down)]
    [InlineData(30f, 0f, Dir.None)]
    [InlineData(31f, 0f, Dir.Right)]
    [InlineData(100f, 100f, Dir.None)]
    [InlineData(100f, 60f, Dir.Right)]
    [InlineData(60f, 100f, Dir.Up)]
    [InlineData(300f, 200f, Dir.None)]
    public void SwipeDeadZoneAndAngleBands(float dx, float dy, Dir expected)
    {
        var player = World.Level();
        player.InputCoordinator = new PlayerTouchInputCoordinator();
        // Offsets are measured from the start (200,100); positive y is up.
        var start = new Vector2(200f, 100f);
        foreach (var touch in new[] { Touch(start, TouchPhase.Began), Touch(start + new Vector2(dx, dy), TouchPhase.Moved), Touch(start + new Vector2(dx, dy), TouchPhase.Ended) })
        {
            EngineHost.SetTouches(touch);
            EngineHost.Step();
        }
        Assert.Equal(expected, Play.Heading(player.Motor));
    }

    static Touch Touch(Vector2 position, TouchPhase phase)
    {
        var touch = new Touch();
        touch.position = position;
        touch.phase = phase;
        return touch;
    }

    // The tilt read per screen orientation: the dominant axis wins (ties horizontal), readings under 0.2 are ignored.
    [Theory]
    [InlineData(ScreenOrientation.Portrait, 0.5f, 0.1f, Dir.Right)]
    [InlineData(ScreenOrientation.Portrait, 0.1f, -0.5f, Dir.Down)]
    [InlineData(ScreenOrientation.Portrait, 0.3f, 0.3f, Dir.Right)]
    [InlineData(ScreenOrientation.Portrait, 0.19f, 0f, Dir.None)]
    [InlineData(ScreenOrientation.Portrait, 0.2f, 0f, Dir.Right)]
    [InlineData(ScreenOrientation.PortraitUpsideDown, 0.5f, 0f, Dir.Left)]
    [InlineData(ScreenOrientation.PortraitUpsideDown, 0f, 0.5f, Dir.Down)]
    [InlineData(ScreenOrientation.LandscapeLeft, 0.5f, 0f, Dir.Up)]
    [InlineData(ScreenOrientation.LandscapeRight, 0f, 0.5f, Dir.Right)]
    [InlineData(ScreenOrientation.LandscapeRight, 0.5f, 0f, Dir.Down)]
    [InlineData(ScreenOrientation.Unknown, 0.5f, 0f, Dir.None)]
    public void TiltPerOrientation(ScreenOrientation orientation, float x, float y, Dir expected)
    {
        var player = World.Level(LevelConfiguration.ControlSetting.Accelerometer);
        player.Motor.StopMotion();
        EngineHost.SetOrientation(orientation);
        // The z of -0.8 keeps the device roughly face-up, as held in play.
        EngineHost.SetAcceleration(new Vector3(x, y, -0.8f));
        EngineHost.Frames(2);
        Assert.Equal(expected, Play.Heading(player.Motor));
    }

    // A level starting with a flat device (tilt control) leaves the player without a direction.
    [Fact]
    public void FlatDeviceGivesNoDirectionAtStart()
    {
        var player = World.Level(LevelConfiguration.ControlSetting.Accelerometer);
        EngineHost.Frames(2);
        Assert.Equal(Dir.None, Play.Heading(player.Motor));
    }

    // At a wall (untagged, first contact) a kikko reverses, or turns a quarter by its rotation; nothing else turns it.
    [Theory]
    [InlineData(KikkoController.Rotation.None, Dir.Left, "Untagged", true, Dir.Right)]
    [InlineData(KikkoController.Rotation.None, Dir.None, "Untagged", true, Dir.None)]
    [InlineData(KikkoController.Rotation.Clockwise, Dir.Left, "Untagged", true, Dir.Up)]
    [InlineData(KikkoController.Rotation.Clockwise, Dir.Down, "Untagged", true, Dir.Left)]
    [InlineData(KikkoController.Rotation.CounterClockwise, Dir.Up, "Untagged", true, Dir.Left)]
    [InlineData(KikkoController.Rotation.Clockwise, Dir.Left, "Untagged", false, Dir.None)]
    [InlineData(KikkoController.Rotation.Clockwise, Dir.Left, "Player", true, Dir.None)]
    public void KikkoTurningRule(KikkoController.Rotation rotation, Dir heading, string tag, bool contactBegan, Dir expected)
    {
        var player = World.Level();
        var kikko = Play.Kikko(9f, 5f);
        kikko.RotationConstraint = rotation;
        // Moved 2 units from its spawn so a wall is next to it. ProcessMotion then makes the
        // heading current before the contact.
        Play.Put(kikko, 7f, 5f);
        kikko.Motor.StopMotion();
        kikko.Motor.DesiredDirection = heading;
        kikko.Motor.ProcessMotion();
        Assert.Equal(heading, kikko.Motor.CurrentDirection);
        var collider = tag == "Player" ? player.collider : EngineHost.SceneObjects.First(go => go.name == "Wall").collider;
        // Clockwise turns Left to Up and Down to Left. Contact that did not just begin, or a
        // Player collider, leaves the desired direction cleared.
        kikko.MotorCollided(kikko.Motor, new CharacterMotorEventArgs(kikko.Motor, collider, contactBegan));
        Assert.Equal(expected, kikko.Motor.DesiredDirection);
    }
}
