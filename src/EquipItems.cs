using UnityEngine;

/// <summary>
/// Sample script showing how to equip several items on start-up.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	/// <summary>
	/// Item IDs that need to be equipped on start-up.
	/// </summary>

	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int qualityCount = 12;

			// Equip this many random items
			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];

				// Find the base item class
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					// Create an equippable item
					InvGameItem item = new InvGameItem(id, bi);

					// Select a quality at random
					item.quality = (InvGameItem.Quality)Random.Range(0, qualityCount);

					// Random item level
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);

					// Equip the item
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		Destroy(this);
	}
}
