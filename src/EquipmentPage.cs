/*
 * Fills a ten-row journal page from the first ten designs in GameSystem.sLib.allDesigns. Each
 * row's text depends on that design's status in GameSystem.data.designsDocumented, keyed by the
 * design's output item name. Enabling the page sets menu focus, turns the page, then rebuilds the
 * rows.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EquipmentPage : MonoBehaviour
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
		for(int i = 0; i < 10; i++)
		{
			if(GameSystem.sLib.allDesigns.Length > i)
			{
				// An Unknown design hides its name behind placeholder marks. A Known design shows
				// its name with "!", and any other status shows the name with "F".
				if(GameSystem.data.designsDocumented[GameSystem.sLib.allDesigns[i].output.itemName].Equals(Design.Status.Unknown))
				{
					labels[i].text = "?????";
					values[i].text = "?";
				}
				else if(GameSystem.data.designsDocumented[GameSystem.sLib.allDesigns[i].output.itemName].Equals(Design.Status.Known))
				{
					labels[i].text = GameSystem.sLib.allDesigns[i].output.itemName;
					values[i].text = "!";
				}
				else
				{
					labels[i].text = GameSystem.sLib.allDesigns[i].output.itemName;
					values[i].text = "F";
				}

			}
			else
			{
				// Slots past the end of the design list are cleared, so entries from an earlier
				// fill are not left behind.
				labels[i].text = string.Empty;
				values[i].text = string.Empty;
			}

		}
	}

	public void OnEnable()
	{
		transform.parent.parent.GetComponent<MenuController>().SetFocus(GetComponent<UIFocusGroup>().focus,true,true);

		animator.TurnPage(Engine.lastBumper);

		// As on the other journal pages, the content is rebuilt each time the page is enabled.
		SetupPage();
	}

	public void OnDisable()
	{

	}

	public void UpdateContent(GameObject g)
	{

	}
}
