using UnityEngine;

/// <summary>
/// Completed when the player's inventory holds the target number of items with the inventory tag.
/// </summary>
public class ItemCollectionObjectiveController : ObjectiveController
{
	#region Public Properties
	[SerializeField]
	int targetNumberOfItems;
	public int TargetNumberOfItems
	{
		get {
			return targetNumberOfItems;
		}
		set {
			targetNumberOfItems = value;
		}
	}

	[SerializeField]
	string inventoryTag;

	int NumberOfItemsCollected
	{
		get {
			return Player == null ? 0 : Player.Inventory.NumberOfItemsWithTag(inventoryTag);
		}
	}
	#endregion

	#region ObjectiveController Overrides
	protected override void BeginObservingPlayer(PlayerController playerController)
	{
		base.BeginObservingPlayer(playerController);
		playerController.Inventory.ItemAddedEvent += InventoryItemAdded;
	}

	protected override void EndObservingPlayer(PlayerController playerController)
	{
		base.EndObservingPlayer(playerController);
		playerController.Inventory.ItemAddedEvent -= InventoryItemAdded;
	}

	public override void AcceptController(InGameObjectiveController controller)
	{
		controller.TargetNumberOfItems = TargetNumberOfItems;
		controller.NumberOfItemsCollected = NumberOfItemsCollected;
	}
	#endregion

	/// <summary>
	/// The status is updated before completion, so the HUD shows the last item collected.
	/// </summary>
	public void InventoryItemAdded(object sender, System.EventArgs args)
	{
		UpdateStatus();
		if (NumberOfItemsCollected >= TargetNumberOfItems) {
			Complete();
		}
	}
}
