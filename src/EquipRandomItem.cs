using UnityEngine;

/// <summary>
/// This sample script will grant a random item each time you click on it,
/// automatically equipping it on the target InvEquipment.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Get the first database
		var list = InvDatabase.list[0].items;
		if (list.Count == 0) return;

		// Total number of random qualities
		int qualityCount = 12;

		// Pick a random item
		int itemID = Random.Range(0, list.Count);

		// Retrieve the item's base information
		InvBaseItem baseItem = list[itemID];

		// Create an inventory item
		InvGameItem item = new InvGameItem(itemID, baseItem);

		// Select a quality at random
		item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);

		// Random item level
		item.itemLevel = NGUITools.RandomRange(baseItem.minItemLevel, baseItem.maxItemLevel);

		// Equip the item
		equipment.Equip(item);
	}
}
