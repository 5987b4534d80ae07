/*
 * Component that gives an item the tag its inventory groups it under.
 */
using UnityEngine;

public class InventoryItemController : MonoBehaviour {
	[SerializeField]
	string inventoryTag;
	
	public string InventoryTag {
		get {
			return this.inventoryTag;
		}
		set {
			this.inventoryTag = value;
		}
	}
}
