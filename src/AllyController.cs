/*
 * Base for collectible allies. SetCollectedByPlayer awards the player and then raises
 * CollectedEvent, which spawners listen to. Awarding adds a new score entry and a new inventory
 * item, each instantiated from its prefab. It also attaches the effect prefab to the player unless
 * an effect with that name is already attached. The subclasses here override collection to play an
 * animation first and call SetCollected when it ends.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AllyController : MonoBehaviour
{
	[SerializeField]
	GameObject itemPrefab;
	[SerializeField]
	GameObject scoreEntryPrefab;
	[SerializeField]
	GameObject effectPrefab;
	/// <summary>
	/// Created lazily with four default tags; callers get the live set, so changes to it persist
	/// for this instance.
	/// </summary>
	HashSet<string> ignoredTagsForCollisions;
	
	public event EventHandler CollectedEvent;

	public GameObject ItemPrefab {
		get {
			return itemPrefab;
		}
		set {
			itemPrefab = value;
		}
	}
	
	/// <summary>
	/// Each read instantiates a new copy of the item prefab and returns the InventoryItemController
	/// from that copy, or null when no prefab is set.
	/// </summary>
	public InventoryItemController ItemRepresentation {
		get {
			if (itemPrefab == null) {
				return null;
			}

			GameObject newInstanceGO = Instantiate (itemPrefab) as GameObject;
			return newInstanceGO.GetComponent<InventoryItemController> ();
		}
	}

	public GameObject ScoreEntryPrefab {
		get {
			return scoreEntryPrefab;
		}
	}
	
	public ScoreEntryController ScoreRepresentation {
		get {
			if (scoreEntryPrefab == null) {
				return null;
			}

			GameObject newInstanceGO = Instantiate (scoreEntryPrefab) as GameObject;
			return newInstanceGO.GetComponent<ScoreEntryController> ();
		}
	}

	public GameObject EffectPrefab {
		get {
			return effectPrefab;
		}

		set {
			effectPrefab = value;
		}
	}

	public HashSet<string> IgnoredTagsForCollisions {
		get {
			if (ignoredTagsForCollisions == null) {
				ignoredTagsForCollisions = new HashSet<string> ();
				ignoredTagsForCollisions.Add ("Ally");
				ignoredTagsForCollisions.Add ("Enemy");
				ignoredTagsForCollisions.Add ("Player");
				ignoredTagsForCollisions.Add ("Teleporter");
			}

			return ignoredTagsForCollisions;
		}
	}
	
	public virtual void Awake ()
	{
	
	}
	
	public virtual void Start ()
	{
	
	}
	
	public virtual void Update ()
	{
	
	}
	
	public virtual void SetCollectedByPlayer (PlayerController playerController)
	{
		AwardPlayer (playerController);
		SetCollected ();
	}
	
	public virtual void AwardPlayer (PlayerController playerController)
	{
		playerController.Score.AddEntry (ScoreRepresentation);
		playerController.Inventory.AddItem (ItemRepresentation);

		ShowEffectOnPlayer (playerController);
	}

	public virtual void ShowEffectOnPlayer (PlayerController playerController)
	{
		if (effectPrefab == null || playerController.AttachedObjectNames.Contains (effectPrefab.name)) {
			return;
		}

		GameObject newInstanceGO = Instantiate (effectPrefab) as GameObject;

		// Instantiate names the copy with a "(Clone)" suffix; renaming it to the prefab name lets
		// the Contains check above match on later calls.
		newInstanceGO.transform.parent = playerController.transform;
		newInstanceGO.transform.localPosition = Vector3.zero;
		newInstanceGO.name = effectPrefab.name;

		AllyEffectController allyEffectController = newInstanceGO.GetComponent<AllyEffectController> ();

		if (allyEffectController != null) {
			allyEffectController.BecameShown (playerController);
		}
	}
	
	public void SetCollected ()
	{
		if (CollectedEvent != null) {
			CollectedEvent (this, null);
		}
	}
}
