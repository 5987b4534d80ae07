/*
 * Item store grouped by each item's inventory tag, with one hash set per tag created on first use;
 * adding an item notifies ItemAddedEvent listeners with null event args. Counts come from the
 * tag's set, so an item added twice counts once, and querying an unknown tag creates an empty set.
 */
using UnityEngine;
using System.Collections.Generic;

public class InventoryController : MonoBehaviour {
	
	Dictionary<string, HashSet<InventoryItemController>> items;
	
	public Dictionary<string, HashSet<InventoryItemController>> Items
	{
		get {
			if (items == null) {
				items = new Dictionary<string, HashSet<InventoryItemController>>();
			}
			return this.items;
		}
	}
	
	public event System.EventHandler ItemAddedEvent;
	
	public void AddItem(InventoryItemController item)
	{
		if (item == null) {
			return ;
		}
		HashSet<InventoryItemController> itemSet = HashSetForTag(item.InventoryTag);
		itemSet.Add(item);
		ItemWasAdded();
	}
	
	public void ItemWasAdded()
	{
		if (ItemAddedEvent != null) {
			ItemAddedEvent(this, null);
		}
	}
	
	HashSet<InventoryItemController> HashSetForTag(string tag)
	{
		HashSet<InventoryItemController> retVal;
		if (!Items.TryGetValue(tag, out retVal)) {
			retVal = new HashSet<InventoryItemController>();
			Items[tag] = retVal;
		}
		return retVal;
	}
	
	public int NumberOfItems(InventoryItemController item)
	{
		return NumberOfItemsWithTag(item.InventoryTag);
	}
	
	public int NumberOfItemsWithTag(string tag)
	{
		return HashSetForTag(tag).Count;
	}
}
