/*
 * Drives a player character frame by frame and reports what happens to it through events. Each
 * Update runs the input coordinator, lets the current brain return the next brain, and checks the
 * life and grace timers. States change only through the Brain setter, which stops the old brain
 * and starts the new one. Motor collisions are routed by collider tag through CollisionHandlers,
 * and the motor is told to leave exactly those tags to this class. OnDeath, timer expiry and the
 * victory and defeat animation callbacks end in DiedEvent, LifetimeExpiredEvent,
 * LevelCompletedEvent or LevelFailedEvent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Unity adds these three components whenever this one is added, so the lazy GetComponent getters
/// for Motor, Inventory and Score find them on the same object.
/// </summary>
[RequireComponent(typeof(CharacterMotor))]
[RequireComponent(typeof(InventoryController))]
[RequireComponent(typeof(ScoreController))]
public class PlayerController : MonoBehaviour
{
	#region Delegates and Events
    /// <summary>
    /// Signature of the entries in CollisionHandlers; each receives the game object the motor
    /// collided with.
    /// </summary>
    public delegate void CollisionHandler(GameObject collidingGameObject);

    /// <summary>
    /// Each of these events is raised with this controller as sender and null arguments, so
    /// handlers must read the sender rather than the args.
    /// </summary>
    public event System.EventHandler DiedEvent;
    public event System.EventHandler LifetimeExpiredEvent;
    public event System.EventHandler LevelCompletedEvent;
    public event System.EventHandler LevelFailedEvent;
	#endregion

	#region Public Properties 
    CharacterMotor motor;
    /// <summary>
    /// Looked up once on first access and cached for later calls.
    /// </summary>
    public CharacterMotor Motor
    {
        get
        {
            if (motor == null) {
                motor = gameObject.GetComponent<CharacterMotor>();
            }

            return motor;
        }
    }

    /// <summary>
    /// Remaining life time: Update raises LifetimeExpiredEvent while its Time is at or below zero,
    /// AwardTime adds to it, and it is paused during a grace interval or after the objective
    /// completes.
    /// </summary>
    [SerializeField]
    Timer lifetimer;
    public Timer Lifetimer
    {
        get
        {
            return lifetimer;
        }

        set
        {
            lifetimer = value;
        }
    }

    /// <summary>
    /// While this counts down, the lifetimer is paused; Update resumes the lifetimer once it
    /// reaches zero.
    /// </summary>
    [SerializeField]
    Timer graceTimer;
    public Timer GraceTimer
    {
        get
        {
            return graceTimer;
        }

        set
        {
            graceTimer = value;
        }
    }

    /// <summary>
    /// Seconds of intangibility given on each call to PrepareForSpawning.
    /// </summary>
    [SerializeField]
    float respawnIntangibilityTimeout;

    /// <summary>
    /// The player counts as intangible for as long as this timer's Time is above zero.
    /// </summary>
    [SerializeField]
    Timer intangibilityTimer;
    public Timer IntangibilityTimer
    {
        get
        {
            return intangibilityTimer;
        }

        set
        {
            intangibilityTimer = value;
        }
    }

    [SerializeField]
    GameObject dyingStateGameObject;
    public GameObject DyingStateGameObject
    {
        get
        {
            return dyingStateGameObject;
        }
    }

    [SerializeField]
    GameObject jumpingStateGameObject;
    public GameObject JumpingStateGameObject
    {
        get
        {
            return jumpingStateGameObject;
        }
    }

    [SerializeField]
    GameObject victoryStateGameObject;
    public GameObject VictoryStateGameObject
    {
        get
        {
            return victoryStateGameObject;
        }
    }

    [SerializeField]
    GameObject defeatStateGameObject;
    public GameObject DefeatStateGameObject
    {
        get
        {
            return defeatStateGameObject;
        }
    }

    /// <summary>
    /// Built once on first access from the four state objects in a fixed order;
    /// SetActiveStateGameObject walks this list to switch all but one off.
    /// </summary>
    List<GameObject> stateGameObjects;
    public List<GameObject> StateGameObjects
    {
        get
        {
            if (stateGameObjects == null) {
                stateGameObjects = new List<GameObject>();

                stateGameObjects.Add(DyingStateGameObject);
                stateGameObjects.Add(JumpingStateGameObject);
                stateGameObjects.Add(VictoryStateGameObject);
                stateGameObjects.Add(DefeatStateGameObject);
            }

            return stateGameObjects;
        }
    }

    PlayerBrain brain;
    public PlayerBrain Brain
    {
        get
        {
            return brain;
        }

        // Assigning the brain that is already current does nothing, so reentering the same state
        // does not restart it; otherwise the old brain is stopped before the new one is started.
        set
        {
            if (brain == value) {
                return;
            }

            if (brain != null) {
                brain.Stop(this);
            }

            brain = value;

            if (brain != null) {
                brain.Start(this);
            }
        }
    }

    /// <summary>
    /// Brains has no entry for None, so indexing it with None throws KeyNotFoundException.
    /// </summary>
    public enum BrainStates
    {
        None,
        Jumping,
        Dead,
        Winning,
        Defeat,
        Empowered
    }

    public const string PlayerControllerDidBeginSuperPowerNotification = "PlayerControllerDidBeginSuperPower";
    public const string PlayerControllerDidEndSuperPowerNotification = "PlayerControllerDidEndSuperPower";

    /// <summary>
    /// One brain instance per state is created on first access and reused, so entering a state
    /// again starts the same object that was stopped earlier.
    /// </summary>
    Dictionary<BrainStates, PlayerBrain> brains;
    public Dictionary<BrainStates, PlayerBrain> Brains
    {
        get
        {
            if (brains == null) {
                brains = new Dictionary<BrainStates, PlayerBrain>();
                brains[BrainStates.Jumping] = new PlayerJumpingBrain();
                brains[BrainStates.Dead] = new PlayerDyingBrain();
                brains[BrainStates.Winning] = new PlayerWinningBrain();
                brains[BrainStates.Defeat] = new PlayerDefeatBrain();
                brains[BrainStates.Empowered] = new PlayerEmpoweredBrain();
            }

            return brains;
        }
    }

    [SerializeField]
    Transform lookAtTarget;

    public PlayerInputCoordinator InputCoordinator { get; set; }

    /// <summary>
    /// The same table decides both which collisions the motor skips and which handler MotorCollided
    /// calls, so adding a tag here changes both.
    /// </summary>
    Dictionary<string, CollisionHandler> collisionHandlers;
    public Dictionary<string, CollisionHandler> CollisionHandlers
    {
        get
        {
            if (collisionHandlers == null) {
                collisionHandlers = new Dictionary<string, CollisionHandler>();
                collisionHandlers["Ally"] = DidCollideWithAllyGameObject;
                collisionHandlers["Enemy"] = DidCollideWithEnemyGameObject;
                collisionHandlers["Teleporter"] = DidCollideWithTeleporter;
            }

            return collisionHandlers;
        }
    }

    InventoryController inventory;
    public InventoryController Inventory
    {
        get
        {
            if (inventory == null) {
                inventory = GetComponent<InventoryController>();
            }

            return inventory;
        }
    }

    ScoreController score;
    public ScoreController Score
    {
        get
        {
            if (score == null) {
                score = GetComponent<ScoreController>();
            }

            return score;
        }
    }

    HashSet<string> attachedObjectNames = new HashSet<string>();
    public HashSet<string> AttachedObjectNames
    {
        get
        {
            return attachedObjectNames;
        }
    }

    #endregion

	#region MonoBehaviour Methods 

    public void Awake()
    {
    }

    /// <summary>
    /// Motor events are subscribed before spawning so that collisions during the first jumping
    /// state already reach this controller.
    /// </summary>
    public void Start()
    {
        Motor.Collided += MotorCollided;
        Motor.MoveDirectionChanged += MotorMovementDirectionChanged;
        Motor.ShouldHandleCollision += MotorShouldHandleCollision;

        PrepareForSpawning();
    }

    /// <summary>
    /// Puts the player into the jumping state and starts an intangibility window of
    /// respawnIntangibilityTimeout seconds; if the jumping brain is already current, the Brain
    /// setter leaves it running.
    /// </summary>
    public void PrepareForSpawning()
    {
        Brain = Brains[BrainStates.Jumping];
        IntangibilityTimer.Time = respawnIntangibilityTimeout;
    }

    public void OnDestroy()
    {

    }

    public void Update()
    {
        // Input is read first so a direction chosen this frame is already seen by the brain's
        // update.
        UpdateInput();

        // Update the current state
        Brain = Brain.Update(this);

        // This fires on every frame while the time stays at or below zero, not just once.
        if (Lifetimer.Time <= 0f) {
            LifetimeDidExpire();
        }

        // The TimeScale check lets this run once per grace interval: for example, after
        // SetGraceInterval(3) the lifetimer stays frozen for three seconds and then resumes at
        // scale 1 while the grace timer stops.
        if (GraceTimer.Time <= 0f && GraceTimer.TimeScale > 0f) {
            GraceTimer.TimeScale = 0f;
            Lifetimer.TimeScale = 1f;
        }
    }

    public void UpdateInput()
    {
        if (InputCoordinator != null) {
            InputCoordinator.Update(this);
        }
    }

    public void ResetInput()
    {
        if (InputCoordinator != null) {
            InputCoordinator.Reset(this);
        }
    }
    #endregion

	#region Utility Methods 
    /// <summary>
    /// Stops and deactivates every state object except the given one, then activates it and plays
    /// its animation; passing null switches them all off.
    /// </summary>
    public void SetActiveStateGameObject(GameObject activeStateGameObject)
    {
        foreach (var stateGameObject in StateGameObjects) {
            if (stateGameObject != activeStateGameObject) {
                stateGameObject.animation.Stop();
                stateGameObject.SetActiveRecursively(false);
            }
        }

        if (activeStateGameObject != null) {
            activeStateGameObject.SetActiveRecursively(true);
            activeStateGameObject.animation.Play();
        }
    }

    /// <summary>
    /// Freezes the lifetimer for the interval; Update undoes this when the grace timer runs out.
    /// </summary>
    public void SetGraceInterval(float interval)
    {
        GraceTimer.Time = interval;
        GraceTimer.TimeScale = 1f;
        Lifetimer.TimeScale = 0f;
    }
	#endregion

    public void OnDeath()
    {
        if (DiedEvent != null) {
            DiedEvent(this, null);
        }
    }

    /// <summary>
    /// The current brain decides whether the direction reaches the motor; input coordinators and
    /// teleports both pass through here.
    /// </summary>
    public void SetDesiredDirection(CharacterMotor.Direction direction)
    {
        if (Brain.PlayerShouldSetDesiredDirection(this, direction)) {
            Motor.DesiredDirection = direction;
        }
    }

    #region Game Event Notifications 

    /// <summary>
    /// Freezing the lifetimer fixes the remaining time at the moment of victory, which is the value
    /// a lifetime-based score entry reads.
    /// </summary>
    public void ObjectiveDidComplete(ObjectiveController objective)
    {
        Brain = Brains[BrainStates.Winning];
        Lifetimer.TimeScale = 0f;
    }

    /// <summary>
    /// Unlike completion, failure leaves the lifetimer running.
    /// </summary>
    public void ObjectiveDidFail(ObjectiveController objective)
    {
        Brain = Brains[BrainStates.Defeat];
    }

    /// <summary>
    /// The brain is told before the notification is published, so observers see the brain already
    /// updated.
    /// </summary>
    public void BeginSuperPower(float duration)
    {
        Brain.PlayerDidBeginSuperPower(this, duration);
        NotificationCenter.DefaultCenter.PublishNotification(this, PlayerControllerDidBeginSuperPowerNotification);
    }

    public void EndSuperPower()
    {
        Brain.PlayerDidEndSuperPower(this);
        NotificationCenter.DefaultCenter.PublishNotification(this, PlayerControllerDidEndSuperPowerNotification);
    }

    #endregion

    #region Collision Events 

    #region Motor Events

    /// <summary>
    /// Moves the look-at target to the unit offset of the motor's current direction.
    /// </summary>
    public void MotorMovementDirectionChanged(object sender, System.EventArgs args)
    {
        // Eye look target stuffs.
        lookAtTarget.localPosition = Motor.GetVersorWithDirection(Motor.CurrentDirection);
    }

    /// <summary>
    /// Returns false for tags that have a handler, so the motor leaves those collisions to
    /// MotorCollided; any other tag stays with the motor.
    /// </summary>
    public bool MotorShouldHandleCollision(object sender, CharacterMotorEventArgs args)
    {
        string tag = args.Collider.tag;
        return !CollisionHandlers.ContainsKey(tag);
    }

    /// <summary>
    /// Ignores events from any motor but this player's own and args that are not
    /// CharacterMotorEventArgs; a tag without a handler is also ignored.
    /// </summary>
    public void MotorCollided(object sender, System.EventArgs args)
    {
        // Can't do anything if the sender isn't a Motor, or we don't know
        // what the colling object is.
        if ((sender as CharacterMotor) != Motor) {
            return;
        }

        var eventArgs = args as CharacterMotorEventArgs;
        if (eventArgs == null) {
            return;
        }

        var tag = eventArgs.Collider.tag;
        var collidingGameObject = eventArgs.Collider.gameObject;

        // do a lookup based on tag.
        CollisionHandler handler;
        if (CollisionHandlers.TryGetValue(tag, out handler)) {
            handler(collidingGameObject);
        }
    }
    #endregion

    /// <summary>
    /// Intangible or controllerless enemies are ignored; the motor stops only when the player is
    /// tangible, but the brain hears about the collision in both cases.
    /// </summary>
    public void DidCollideWithEnemyGameObject(GameObject enemyGameObject)
    {
        var enemyController = enemyGameObject.GetComponent<EnemyController>();
        if (enemyController == null || enemyController.IsIntangible()) {
            return;
        }
    
        if (!IsIntangible()) {
            Motor.StopMotion();
        }

        Brain.PlayerDidCollideWithEnemy(this, enemyController);
    }

    public bool IsIntangible()
    {
        return IntangibilityTimer.Time > 0f;
    }

    /// <summary>
    /// A missing AllyController is tolerated, because CollectAlly returns early on null.
    /// </summary>
    public void DidCollideWithAllyGameObject(GameObject allyGameObject)
    {
        var allyController = allyGameObject.GetComponent<AllyController>();
        CollectAlly(allyController);
    }

    void CollectAlly(AllyController allyController)
    {
        if (allyController == null) {
            return;
        }

        allyController.SetCollectedByPlayer(this);
    }

    /// <summary>
    /// Adds seconds to the remaining life time; a negative value subtracts them.
    /// </summary>
    public void AwardTime(float time)
    {
        Lifetimer.Time += time;
    }

    /// <summary>
    /// TeleportTo is passed as the callback, so the teleporter decides when the player is moved.
    /// </summary>
    public void DidCollideWithTeleporter(GameObject teleporterGameObject)
    {
        var teleporterController = teleporterGameObject.GetComponent<TeleporterController>();
        if (teleporterController != null) {
            teleporterController.TeleportGameObject(gameObject, TeleportTo);
        }
    }

    #endregion

    #region Lifetime and Scoring

    public void LifetimeDidExpire()
    {
        if (LifetimeExpiredEvent != null) {
            LifetimeExpiredEvent(this, null);
        }
    }
    #endregion

    #region Death Handling
    #region PlayerDyingBrain integration

    /// <summary>
    /// Whether the player is dead is decided by the current brain, not by any field here.
    /// </summary>
    public bool IsDead()
    {
        return Brain.IsPlayerDead(this);
    }
    #endregion

    /// <summary>
    /// The direction is requested first, which the brain may refuse, and then the player is placed
    /// at the teleporter's position.
    /// </summary>
    public void TeleportTo(TeleporterController teleportController)
    {
        SetDesiredDirection(teleportController.SuggestedDirection);
        transform.position = teleportController.transform.position;
    }

    /// <summary>
    /// Only brains with a public DyingAnimationDidFinish method react to this call; all others
    /// ignore it.
    /// </summary>
    public void DyingAnimationDidFinish()
    {
        InvokeMethodOnBrain("DyingAnimationDidFinish");
    }

    /// <summary>
    /// Finds a public method by name on the brain's runtime type and invokes it with this
    /// controller as its only argument, so the method must take exactly one parameter that accepts
    /// a PlayerController; nothing happens when the brain is null or has no such method.
    /// </summary>
    void InvokeMethodOnBrain(string methodName)
    {
        if (Brain == null) {
            return;
        }

        var method = Brain.GetType().GetMethod(methodName);
        if (method != null) {
            method.Invoke(Brain, new object[] { this });
        }
    }
    #endregion

    #region Level Completion and Fail Handling 
    #region PlayerWinningBrain

    /// <summary>
    /// The end of the victory animation is what raises LevelCompletedEvent, not the completion of
    /// the objective itself.
    /// </summary>
    public void VictoryAnimationDidFinish()
    {
        DidCompleteLevel();
    }

    void DidCompleteLevel()
    {
        if (LevelCompletedEvent != null) {
            LevelCompletedEvent(this, null);
        }
    }
    #endregion

    #region PlayerDefeatBrain

    /// <summary>
    /// The end of the defeat animation is what raises LevelFailedEvent.
    /// </summary>
    public void DefeatAnimationDidFinish()
    {
        DidFailLevel();
    }

    void DidFailLevel()
    {
        if (LevelFailedEvent != null) {
            LevelFailedEvent(this, null);
        }
    }
    #endregion
    #endregion
}
