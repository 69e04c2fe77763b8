// Replacement for the few parts of the NGUI library that the scripts in src/ use, written from their
// callers: random ranges, the inventory (item databases, items, equipment) and TweenRotation, which only
// holds its enabled state, since nothing is drawn here.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools {
	/// <summary>A whole number from min to max, both included.</summary>
	public static int RandomRange(int min, int max) => Random.Range(min, max + 1);
}

public class TweenRotation : MonoBehaviour { }

public class InvBaseItem {
	public enum Slot { Hand, Body, Head }

	public int id;
	public string name;
	public Slot slot;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

public class InvGameItem {
	public enum Quality { Broken, Cursed, Damaged, Worn, Sturdy, Polished, Improved, Crafted, Superior, Enchanted, Epic, Legendary }

	public readonly int id;
	public readonly InvBaseItem baseItem;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem) {
		this.id = id;
		this.baseItem = baseItem;
	}
}

/// <summary>An item database; every enabled one is in <see cref="list"/>.</summary>
public class InvDatabase : MonoBehaviour {
	public static readonly List<InvDatabase> list = new List<InvDatabase>();
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() => list.Add(this);
	void OnDisable() => list.Remove(this);

	public static InvBaseItem FindByID(int id) {
		foreach (var db in list)
			foreach (var item in db.items)
				if (item.id == id) return item;
		return null;
	}
}

public class InvEquipment : MonoBehaviour {
	public readonly Dictionary<InvBaseItem.Slot, InvGameItem> equipped = new Dictionary<InvBaseItem.Slot, InvGameItem>();

	/// <summary>Puts the item into its base item's slot, replacing what was there.</summary>
	public void Equip(InvGameItem item) => equipped[item.baseItem.slot] = item;
}
