using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Insignia;

/// <summary>
/// The inventory page, a typical menu
/// </summary>
public class ItemPage : MonoBehaviour
{
	private int index;
	private int currentPage;

	//List of labels for each side of the journal
	public List<Text> labels;
	public List<Text> values;

	public Text pageIndex;

	public Text itemDescription;
	public SpriteRenderer sprite;

	public JournalPageAnimator animator;
	// Use this for initialization
	void Start()
	{
		index = 0;
	}

	// Update is called once per frame
	void Update()
	{
	}

	/// <summary>
	/// Called when [enable].
	/// </summary>
	public void OnEnable()
	{
		transform.parent.parent.GetComponent<MenuController>().SetFocus(GetComponent<UIFocusGroup>().focus, true, true);
		animator.TurnPage(Engine.lastBumper);

		SetupPage();
	}

	/// <summary>
	/// Called when [disable].
	/// </summary>
	public void OnDisable()
	{
	}

	public void SetupPage()
	{
		// The page has eight slots; unused ones are cleared so no old names stay.
		for (int i = 0; i < 8; i++)
		{
			if (GameSystem.data.inventory.Count > i)
			{
				labels[i].text = GameSystem.data.inventory[i].item.itemName;
				values[i].text = GameSystem.data.inventory[i].quantity.ToString();
			}
			else
			{
				labels[i].text = string.Empty;
				values[i].text = string.Empty;
			}
		}
	}

	public void UpdateContent(GameObject g)
	{
		Text t = g.GetComponent<Text>();
		int inventoryIndex;

		// Pages are the inventory count over eight rounded up, never below one: 20 entries give 3
		// pages.
		int maxPages = ((GameSystem.data.inventory.Count + 7) / 8) > 1 ? ((GameSystem.data.inventory.Count + 7) / 8) : 1;
		pageIndex.text = (currentPage + 1) + " / " + maxPages;

		if (t != null && labels.Contains(t))
		{
			// index is the offset of the first slot, so slot k shows inventory entry index + k.
			inventoryIndex = index + labels.IndexOf(t);

			if (inventoryIndex < GameSystem.data.inventory.Count)
			{
				itemDescription.text = GameSystem.data.inventory[inventoryIndex].item.description;
				sprite.sprite = Engine.itemSpriteLookup[GameSystem.data.inventory[inventoryIndex].item.itemName];
			}
		}
	}
}
