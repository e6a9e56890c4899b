/*
 * Fills a ten-row journal page with the first ten inventory entries, each showing the item's name
 * and quantity. Enabling the page sets menu focus through the grandparent's MenuController, turns
 * the page using Engine.lastBumper, then rebuilds the rows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AbilitiesPage : MonoBehaviour
{
	int index;//local page index - zero regardless of parent count

	public List<Text> labels;
	public List<Text> values;

	public Text pageIndex;

	public JournalPageAnimator animator;

	void Start()
	{
		index = 0;
	}

	void Update()
	{

	}

	public void SetupPage()
	{
		// Assumes labels and values each hold at least ten Text entries. With three inventory
		// entries, rows 0 to 2 are filled and rows 3 to 9 are blanked.
		for(int i = 0; i < 10; i++)
		{
			if(GameSystem.data.inventory.Count > i)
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

	public void OnEnable()
	{
		transform.parent.parent.GetComponent<MenuController>().SetFocus(GetComponent<UIFocusGroup>().focus,true,true);

		animator.TurnPage(Engine.lastBumper);

		SetupPage();
	}

	public void OnDisable()
	{

	}

	public void UpdateContent(GameObject g)
	{

	}
}
