/*
 * Runs the forge menu, which lists material inventory items and lets the player place up to four
 * of them into material slots. After each change, the chosen materials are matched against
 * designs, and the view animates between its default and design states. Forge spends the chosen
 * materials, adds the result, marks its design as forged, and resets the page. SetupPage runs on
 * every enable. A label fade set up by HideAllLabels or ShowAllLabels is advanced from Update.
 */
using System;
using System.Collections.Generic;
using Insignia;
using Retro;
using UnityEngine;
using UnityEngine.UI;

public class ForgeMenu : MonoBehaviour
{
	private void Start()
	{
		this.InstantiateAllLabels();
	}

	private void Update()
	{
		// textOpacity is null until HideAllLabels or ShowAllLabels has run.
		if (this.textOpacity != null && this.textOpacity.animating)
		{
			this.UpdateAllLabels();
		}
		// The cursor is placed on the first Update after SetupPage, one frame after enabling.
		if (this.startup)
		{
			Engine.activeMenu.SetCursorToFocus();
			this.startup = false;
		}
	}

	public void SetupPage()
	{
		this.currentPage = 0;
		this.itemIndex = 0;
		// -1 means no slot is filled, and slot materialIndex + 1 is always the dimmed preview
		// slot.
		this.materialIndex = -1;
		// Four null entries stand for four empty slots, and UpdateMaterials skips the nulls.
		this.materials = new List<InventoryItem>();
		this.materials.Add(null);
		this.materials.Add(null);
		this.materials.Add(null);
		this.materials.Add(null);
		this.CTA.text = "Select materials...";
		this.resultLabel.text = string.Empty;
		this.resultSprite.sprite = null;
		// List entry i is shown on labels[i], with names in labels and quantities in values.
		this.inventoryItems = GameSystem.data.GetAllInventoryItemsOfType(Item.ItemType.Material, true);
		for (int i = 0; i < this.labels.Count; i++)
		{
			if (this.inventoryItems.Count > i)
			{
				this.labels[i].text = this.inventoryItems[i].item.itemName;
				this.values[i].text = this.inventoryItems[i].quantity.ToString();
			}
			else
			{
				this.labels[i].text = string.Empty;
				this.values[i].text = string.Empty;
			}
		}
		for (int j = 0; j < this.materialLabels.Count; j++)
		{
			this.materialLabels[j].text = string.Empty;
			this.materialSprites[j].sprite = null;
		}
		this.materialSprites[this.materialIndex + 1].color = this.transparent;
		this.materialLabels[this.materialIndex + 1].color = this.transparent;
		this.UpdateMaterials();
		this.startup = true;
	}

	public void OnEnable()
	{
		this.SetupPage();
	}

	public void OnDisable()
	{
	}

	public void SelectItem()
	{
		// Requires a non-empty list, a free slot (materialIndex below the last slot index), and a
		// highlighted item with quantity left.
		if (this.inventoryItems.Count > 0 && this.materialIndex < this.materialLabels.Count - 1 && this.inventoryItems[this.itemIndex].quantity > 0)
		{
			this.materialIndex++;
			this.materials[this.materialIndex] = this.inventoryItems[this.itemIndex];
			// Lowering the listed quantity makes the shown count drop, and DeselectItem adds the
			// unit back.
			this.inventoryItems[this.itemIndex].quantity--;
			this.materialSprites[this.materialIndex].color = this.opaque;
			this.materialLabels[this.materialIndex].color = this.opaque;
			// The next slot becomes the dimmed preview, and once the fourth slot is filled there
			// is none.
			if (this.materialIndex < 3)
			{
				this.materialSprites[this.materialIndex + 1].color = this.transparent;
				this.materialLabels[this.materialIndex + 1].color = this.transparent;
			}
			this.UpdateMaterials();
			this.UpdateLabels();
		}
	}

	public void DeselectItem()
	{
		if (this.inventoryItems.Count > 0 && this.materialIndex >= 0)
		{
			if (this.materialIndex < this.materialLabels.Count - 1)
			{
				this.materialLabels[this.materialIndex + 1].GetComponent<Text>().text = null;
				this.materialSprites[this.materialIndex + 1].GetComponent<SpriteRenderer>().sprite = null;
			}
			// Finds the entry by reference to give back one unit, because the same entry may fill
			// several slots.
			this.inventoryItems[this.inventoryItems.IndexOf(this.materials[this.materialIndex])].quantity++;
			this.materials[this.materialIndex] = null;
			this.materialIndex--;
			// After the decrement, materialIndex + 1 is the slot just emptied, which becomes the
			// dimmed preview again.
			this.materialSprites[this.materialIndex + 1].color = this.transparent;
			this.materialLabels[this.materialIndex + 1].color = this.transparent;
			this.UpdateMaterials();
			this.UpdateLabels();
		}
	}

	public void UpdateContent(GameObject g)
	{
		Text label = g.GetComponent<Text>();
		// Uses integer division. For example, with currentPage 0 and 10 items it shows "0 / 1".
		this.pageIndex.text = this.currentPage / 8 + " / " + this.inventoryItems.Count / 8;
		if (label != null && this.labels.Contains(label))
		{
			// The highlighted item is the page offset plus the label's position in the list.
			this.itemIndex = this.currentPage + this.labels.IndexOf(label);
		}
		if (this.materials != null)
		{
			this.UpdateMaterials();
		}
	}

	public void UpdateLabels()
	{
		for (int i = 0; i < this.labels.Count; i++)
		{
			if (this.inventoryItems.Count > i)
			{
				this.labels[i].text = this.inventoryItems[i].item.itemName;
				this.values[i].text = this.inventoryItems[i].quantity.ToString();
			}
			else
			{
				this.labels[i].text = string.Empty;
				this.values[i].text = string.Empty;
			}
		}
	}

	public void UpdateMaterials()
	{
		if (this.inventoryItems.Count > 0)
		{
			// The loop stops before materialIndex, so the newest filled slot keeps the text and
			// sprite it showed as the preview.
			for (int i = 0; i < this.materialIndex; i++)
			{
				this.materialLabels[i].GetComponent<Text>().text = this.materials[i].item.itemName;
				this.materialSprites[i].GetComponent<SpriteRenderer>().sprite = Engine.itemSpriteLookup[this.materials[i].item.itemName];
			}
			if (this.materialIndex < 3)
			{
				this.materialLabels[this.materialIndex + 1].GetComponent<Text>().text = this.inventoryItems[this.itemIndex].item.itemName;
				this.materialSprites[this.materialIndex + 1].GetComponent<SpriteRenderer>().sprite = Engine.itemSpriteLookup[this.inventoryItems[this.itemIndex].item.itemName];
			}
		}
		// For example, slots [Iron, Iron, null, null] are passed to GetDesignMatch as [Iron,
		// Iron].
		List<ItemData> list = new List<ItemData>();
		foreach (InventoryItem inventoryItem in this.materials)
		{
			if (inventoryItem != null)
			{
				list.Add(inventoryItem.item);
			}
		}
		this.result = GameSystem.data.GetDesignMatch(list);
		if (this.result != null)
		{
			this.resultLabel.text = this.result.itemName;
			this.resultSprite.sprite = this.result.sprite;
		}
		else
		{
			this.resultLabel.text = string.Empty;
			this.resultSprite.sprite = null;
		}
		// Animations run only when the result changes between matched and unmatched, and
		// stateWasDefault records the last side.
		if (this.result != null && this.stateWasDefault)
		{
			this.TransitionToDesign();
		}
		if (this.result == null && !this.stateWasDefault)
		{
			this.TransitionToDefault();
		}
		this.stateWasDefault = (this.result == null);
	}

	public void Forge()
	{
		// The forge entry always shows a call to action, so it can be pressed with no design
		// matched.
		if (this.result == null)
		{
			return;
		}
		// Calls RemoveFromInventory once per filled slot, then adds a new ItemData for the result.
		foreach (InventoryItem inventoryItem in this.materials)
		{
			if (inventoryItem != null)
			{
				GameSystem.data.RemoveFromInventory(inventoryItem.item);
			}
		}
		GameSystem.data.AddToInventory(new ItemData(this.result));
		GameSystem.data.designsDocumented[this.result.itemName] = Design.Status.Forged;
		// SetupPage rebuilds the lists and clears the slots before focus returns to the first item
		// label.
		this.SetupPage();
		this.controller.SetFocus(this.labels[0].GetComponent<UIFocus>());
	}

	public void TransitionToDesign()
	{
		this.designUI.SetActive(true);
		this.CTA.text = "Forge!";
		// Plays the transition, then loops designLoop, both at 12 fps.
		this.forgeAnimations.PlayTransition(this.transitionToDesign, 12f, this.designLoop, 12f, true, true);
	}

	public void TransitionToDefault()
	{
		this.forgeAnimations.Play(this.transitionFromDesign, 15f, false, true);
		this.CTA.text = "Select materials...";
	}

	public void ShowSprite()
	{
		this.resultSprite.enabled = true;
	}

	public void HideSprite()
	{
		this.resultSprite.enabled = false;
	}

	/// <summary>
	/// Handles frame properties whose message is ShowSprite or HideSprite, and any other message is
	/// ignored.
	/// </summary>
	private void ApplyFrameProperties(Properties props)
	{
		if (props.message.Equals("ShowSprite"))
		{
			this.ShowSprite();
		}
		if (props.message.Equals("HideSprite"))
		{
			this.HideSprite();
		}
	}

	public void InstantiateAllLabels()
	{
		// Gathers every Text the fade touches, built once from Start.
		this.allLabels = new List<Text>();
		foreach (Text text in this.labels)
		{
			this.allLabels.Add(text);
		}
		foreach (Text text in this.values)
		{
			this.allLabels.Add(text);
		}
		foreach (Text text in this.materialLabels)
		{
			this.allLabels.Add(text);
		}
		this.allLabels.Add(this.resultLabel);
		this.allLabels.Add(this.pageIndex);
		this.allLabels.Add(this.CTA);
		this.allLabels.Add(this.pageTitle);
	}

	public void HideAllLabels()
	{
		// Replaces textOpacity with a new animation that Update then advances each frame until it
		// stops.
		this.textOpacity = new SimpleAnimation(1f, 0f, 0.5f, SimpleAnimation.AnimationFunction.Linear, false, true, 5);
		this.textOpacity.Animate(true);
	}

	public void ShowAllLabels()
	{
		this.textOpacity = new SimpleAnimation(0f, 1f, 0.5f, SimpleAnimation.AnimationFunction.Linear, false, true, 5);
		this.textOpacity.Animate(true);
	}

	public void UpdateAllLabels()
	{
		this.textOpacity.Update();
		foreach (Text text in this.allLabels)
		{
			// Only the alpha changes, and each label keeps its own RGB.
			text.color = new Color(text.color.r, text.color.g, text.color.b, this.textOpacity.value);
		}
	}

	private int currentPage;

	private int itemIndex;

	private int materialIndex;

	public GameObject designUI;

	public TelnorixAnimator forgeAnimations;

	public Sheet transitionToDesign;

	public Sheet transitionFromDesign;

	public Sheet designLoop;

	public MenuController controller;

	public Text pageTitle;

	public Text resultLabel;

	public SpriteRenderer resultSprite;

	public List<Text> labels;

	public List<Text> values;

	public Text CTA;

	public Text pageIndex;

	public JournalPageAnimator animator;

	public List<SpriteRenderer> materialSprites;

	public List<Text> materialLabels;

	private List<InventoryItem> materials;

	private List<InventoryItem> inventoryItems;

	private Item result;

	private List<Text> allLabels;

	private Color opaque = new Color(1f, 1f, 1f, 1f);

	/// <summary>
	/// Preview slots use 0.3 alpha, and filled slots use the opaque colour.
	/// </summary>
	private Color transparent = new Color(1f, 1f, 1f, 0.3f);

	private bool startup;

	/// <summary>
	/// True while no design match is shown, which is the starting view.
	/// </summary>
	private bool stateWasDefault = true;

	private SimpleAnimation textOpacity;
}
