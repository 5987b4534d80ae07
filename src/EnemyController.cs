using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using UnityEngine;

/// <summary>
/// Drives an enemy through swappable brains (the states) on a NavMeshAgent, and forwards the
/// player's super power, animation events and trigger contacts to the current brain.
/// </summary>
public class EnemyController : MonoBehaviour
{
	#region Events
	public event System.EventHandler Died;
	#endregion

	#region Public Properties
	public enum BrainStates
	{
		Spawning,
		Idle,
		Wandering,
		Chasing,
		Fleeing,
		Dead
	}

	Dictionary<BrainStates, EnemyBrain> brains;
	public Dictionary<BrainStates, EnemyBrain> Brains
	{
		get {
			// Built once, so every brain keeps its state between uses.
			if (brains == null) {
				brains = new Dictionary<BrainStates, EnemyBrain>();
				AddBrains(brains);
			}
			return brains;
		}
	}

	EnemyBrain brain;
	public EnemyBrain Brain
	{
		get {
			return brain;
		}
		// Setting the same brain again does nothing; a change stops the old brain before starting the new one.
		set {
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

	NavMeshAgent agent;
	public NavMeshAgent Agent
	{
		get {
			if (agent == null) {
				agent = GetComponent<NavMeshAgent>();
			}
			return agent;
		}
	}

	public Transform ChasedTransform { get; set; }

	[SerializeField]
	float playerDetectionDistance;
	public float PlayerDetectionDistance
	{
		get {
			return playerDetectionDistance;
		}
		set {
			playerDetectionDistance = value;
		}
	}

	PlayerController player;
	/// <summary>
	/// The object tagged "Player", kept once found.
	/// </summary>
	public PlayerController Player
	{
		get {
			if (player == null) {
				GameObject playerGameObject = GameObject.FindWithTag("Player");
				if (playerGameObject != null) {
					player = playerGameObject.GetComponent<PlayerController>();
				}
			}
			return player;
		}
	}

	Dictionary<string, EnemyNavMeshAgentConfig> agentConfigs;
	/// <summary>
	/// The configs of its children, keyed by their object's name.
	/// </summary>
	public Dictionary<string, EnemyNavMeshAgentConfig> AgentConfigs
	{
		get {
			if (agentConfigs == null) {
				agentConfigs = new Dictionary<string, EnemyNavMeshAgentConfig>();
				foreach (EnemyNavMeshAgentConfig config in GetComponentsInChildren<EnemyNavMeshAgentConfig>(true)) {
					agentConfigs[config.name] = config;
				}
			}
			return agentConfigs;
		}
	}

	[SerializeField]
	GameObject spawningStateGameObject;
	public GameObject SpawningStateGameObject
	{
		get {
			return spawningStateGameObject;
		}
	}

	[SerializeField]
	GameObject jumpingStateGameObject;
	public GameObject JumpingStateGameObject
	{
		get {
			return jumpingStateGameObject;
		}
	}

	[SerializeField]
	GameObject dyingStateGameObject;
	public GameObject DyingStateGameObject
	{
		get {
			return dyingStateGameObject;
		}
	}

	[SerializeField]
	float spawningAnimationDuration;
	public float SpawningAnimationDuration
	{
		get {
			return spawningAnimationDuration;
		}
	}

	List<GameObject> stateGameObjects;
	/// <summary>
	/// Every state object must be assigned, since SetActiveStateGameObject calls into each.
	/// </summary>
	List<GameObject> StateGameObjects
	{
		get {
			if (stateGameObjects == null) {
				stateGameObjects = new List<GameObject>();
				stateGameObjects.Add(SpawningStateGameObject);
				stateGameObjects.Add(JumpingStateGameObject);
				stateGameObjects.Add(DyingStateGameObject);
			}
			return stateGameObjects;
		}
	}

	/// <summary>
	/// The last two positions recorded, each at least one unit from the one before.
	/// </summary>
	Vector3[] recordedPositions = new Vector3[2];
	int recordedPositionCount;
	#endregion

	#region MonoBehaviour Methods
	public void Awake()
	{
		NotificationCenter.DefaultCenter.AddSubscriber(PlayerController.PlayerControllerDidBeginSuperPowerNotification, this, "PlayerDidBeginSuperPower");
		NotificationCenter.DefaultCenter.AddSubscriber(PlayerController.PlayerControllerDidEndSuperPowerNotification, this, "PlayerDidEndSuperPower");
	}

	public virtual void OnDestroy()
	{
		NotificationCenter.DefaultCenter.RemoveSubscriber(PlayerController.PlayerControllerDidBeginSuperPowerNotification, this, "PlayerDidBeginSuperPower");
		NotificationCenter.DefaultCenter.RemoveSubscriber(PlayerController.PlayerControllerDidEndSuperPowerNotification, this, "PlayerDidEndSuperPower");
	}

	/// <summary>
	/// Every spawn starts in the spawning brain, with no way back recorded.
	/// </summary>
	public void PrepareForSpawning()
	{
		recordedPositionCount = 0;
		Brain = Brains[BrainStates.Spawning];
	}

	public void Update()
	{
		RecordPosition();
		Brain = Brain.Update(this);
	}

	public void OnTriggerEnter(Collider other)
	{
		if (IsIntangible()) {
			return;
		}
		if (other.tag == "Ally") {
			KikkoController kikkoController = other.gameObject.GetComponent<KikkoController>();
			if (kikkoController != null) {
				Brain.EnemyDidCollideWithKikko(this, kikkoController);
			}
		} else if (other.tag == "Enemy") {
			EnemyController otherEnemy = other.gameObject.GetComponent<EnemyController>();
			if (otherEnemy != null) {
				Brain.EnemyDidCollideWithEnemy(this, otherEnemy);
			}
		}
	}
	#endregion

	#region Brains
	public virtual void AddBrains(Dictionary<BrainStates, EnemyBrain> brainDictionary)
	{
		brainDictionary[BrainStates.Spawning] = new EnemySpawningBrain();
		brainDictionary[BrainStates.Idle] = new EnemyIdleBrain();
		brainDictionary[BrainStates.Wandering] = new EnemyWanderingBrain();
		brainDictionary[BrainStates.Chasing] = new EnemyChasingBrain();
		brainDictionary[BrainStates.Fleeing] = new EnemyFleeingBrain();
		brainDictionary[BrainStates.Dead] = new EnemyDeadBrain();
	}

	/// <summary>
	/// After the delay, calls the current brain's public methodName(EnemyController) if it has one.
	/// </summary>
	public IEnumerator InvokeMethodOnBrain(string methodName, float delay)
	{
		yield return new WaitForSeconds(delay);
		InvokeMethodOnBrain(methodName);
	}

	void InvokeMethodOnBrain(string methodName)
	{
		if (Brain == null) {
			return;
		}
		MethodInfo method = Brain.GetType().GetMethod(methodName, new System.Type[] { typeof(EnemyController) });
		if (method != null) {
			method.Invoke(Brain, new object[] { this });
		}
	}

	public void SpawningAnimationDidFinish()
	{
		InvokeMethodOnBrain("SpawningAnimationDidFinish");
	}

	public void DyingAnimationDidFinish()
	{
		InvokeMethodOnBrain("DyingAnimationDidFinish");
	}
	#endregion

	#region Utility Methods
	public void SetActiveStateGameObject(GameObject activeStateGameObject)
	{
		foreach (GameObject stateGameObject in StateGameObjects) {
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
	/// Applies the named child config's speed and acceleration to the agent; unknown names change nothing.
	/// </summary>
	public void SetNavMeshAgentConfig(string configName)
	{
		EnemyNavMeshAgentConfig config;
		if (AgentConfigs.TryGetValue(configName, out config)) {
			Agent.speed = config.MaxSpeed;
			Agent.acceleration = config.MaxAcceleration;
		}
	}

	public virtual bool CanChaseTransform(Transform transformToChase)
	{
		return transformToChase.gameObject.active &&
			Vector3.Distance(transform.position, transformToChase.position) <= PlayerDetectionDistance;
	}

	public bool FrontalRaycast(out RaycastHit hit, float distance)
	{
		return Physics.Raycast(transform.position, transform.forward, out hit, distance);
	}

	void RecordPosition()
	{
		Vector3 position = transform.position;
		if (recordedPositionCount > 0 && (recordedPositions[0] - position).sqrMagnitude < 1f) {
			return;
		}
		recordedPositions[1] = recordedPositions[0];
		recordedPositions[0] = position;
		recordedPositionCount = Mathf.Min(recordedPositionCount + 1, recordedPositions.Length);
	}

	/// <summary>
	/// The last recorded position at least one unit from where it stands; false before it has one.
	/// </summary>
	public bool DestinationForGoingBack(out Vector3 destination)
	{
		for (int i = 0; i < recordedPositionCount; i++) {
			if ((recordedPositions[i] - transform.position).sqrMagnitude >= 1f) {
				destination = recordedPositions[i];
				return true;
			}
		}
		destination = transform.position;
		return false;
	}

	public bool IsIntangible()
	{
		return Brain.IsEnemyIntangible(this);
	}
	#endregion

	#region Game Event Notifications
	public void PlayerDidBeginSuperPower(Notification notification)
	{
		Brain.EnemyCommitResponseToSuperPowerBeginning(this);
	}

	public void PlayerDidEndSuperPower(Notification notification)
	{
		Brain.EnemyCommitResponseToSuperPowerEnding(this);
	}

	public void DidCollideWithSuperPoweredPlayer(PlayerController playerController)
	{
		Brain = Brains[BrainStates.Dead];
	}

	public void DidDie()
	{
		if (Died != null) {
			Died(this, System.EventArgs.Empty);
		}
	}
	#endregion
}
