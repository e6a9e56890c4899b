/*
 * Pairs an ItemData with a count that Add raises and Remove lowers.
 */
using UnityEngine;

[System.Serializable]
public class InventoryItem
{
	public Insignia.ItemData item;
	public int quantity;

	public InventoryItem(Insignia.ItemData item_, int quantity_)
	{
		item = item_;
		quantity = quantity_;
	}

	public void Add()
	{
		Add(1);
	}

	public void Add(int i)
	{
		quantity += i;
	}

	public void Remove()
	{
		Remove(1);
	}

	public void Remove(int i)
	{
		// Removal floors at zero: removing 5 from 3 leaves 0, not -2.
		quantity = (quantity > i) ? quantity - i : 0;
	}

	public int Count()
	{
		return quantity;
	}
}
