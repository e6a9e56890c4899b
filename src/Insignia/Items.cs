/*
 * Item is an asset holding an item's text, kind, value, sprite and sounds, with a private
 * serialized id reached only through SetID and GetID. ItemData copies just kind, name, description
 * and value into a plain serializable object.
 */
using UnityEngine;

/*
 * An item that can be stored in player's inventory or have an in-game representation
 * */
namespace Insignia
{
	[System.Serializable]
	public class Item : ScriptableObject
	{
		[SerializeField]
		private string id;

		public enum ItemType
		{
			Trinket,
			Consumable,
			Material,
			Key
		}

		public ItemType kind;

		public string itemName;
		public string description;

		public Sprite sprite;

		public int value;

		public AudioClip pickupSound;
		public AudioClip bounceSound;

		public void SetID(string id_)
		{
			id = id_;
		}

		public string GetID()
		{
			return id;
		}
	}

	[System.Serializable]
	public class ItemData
	{
		public Item.ItemType kind;

		public string itemName;
		public string description;

		public int value;

		/// <summary>
		/// Reads four fields of i, so a null item throws before any field is set.
		/// </summary>
		public ItemData(Item i)
		{
			value = i.value;
			description = i.description;
			itemName = i.itemName;
			kind = i.kind;
		}
	}
}
