/*
 * Runs a carousel of the consumable items in the inventory. It shows five sprite slots centred on
 * the selected item, a name label, and the quantity as digit sprites taken from the "Money"
 * object's UIMoneyScript. Open and Close play expand and collapse sheets. Update shows the
 * components once expand finishes and hides the animator sprite once collapse finishes. Left and
 * Right commit any pending index and start a ±0.5 slide that Update eases, then commit the new
 * index and redraw when it lands. Use is a coroutine that starts eating, waits 0.5 s, and consumes
 * the item only if eating is still playing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System;
using Insignia;
using UnityEngine.UI;
using Retro;

public class QuickMenu : MonoBehaviour {

	// Interface States
	public Sheet s_expand;
	public Sheet s_collapse;
	/// <summary>
	/// True from Open until Close; also returned by IsOpen.
	/// </summary>
	private bool opening;

	// Maintaining
	private TelnorixAnimator reader;
	public GameObject components;
	public SpriteRenderer item1;
	public SpriteRenderer item2;
	public SpriteRenderer item3;
	public SpriteRenderer item4;
	public SpriteRenderer item5;

	/// <summary>
	/// The wrapper's offset from rest, eased toward newX.
	/// </summary>
	private float currentX;
	private float newX;

	/// <summary>
	/// index is the drawn item and newIndex the one pending after a slide; either may be negative
	/// until wrapped.
	/// </summary>
	private int index;
	private int newIndex;

	public Transform itemWrapper;
	public List<GameObject> digitObjects;

	private List<Sprite> sprites;
	private List<Transform> transforms;
	private List<SpriteRenderer> renderers;

	private List<InventoryItem> Consumables;

	public Text label;

	private float quantityFloat;
	private int quantity;
	private char[] quantChars;
	private char[] UIQuantChars;

	// SFX
	private static AudioClip cursorMove;
	private static AudioClip cursorForward;
	private static AudioSource aSource;

	public static string lastUsed;

	void Start(){

		cursorMove  = Resources.Load("UI/SFX/cursor_move", typeof(AudioClip)) as AudioClip;
		cursorForward = Resources.Load("UI/SFX/cursor_forward", typeof(AudioClip)) as AudioClip;

		aSource = GameObject.Find("SFX 2").GetComponent<AudioSource>();

		sprites = GameObject.Find("Money").GetComponent<UIMoneyScript>().sprites;
		transforms = new List<Transform>();
		renderers = new List<SpriteRenderer>();
		for (int i = 0; i < digitObjects.Count; i++){
			transforms.Add(digitObjects[i].transform);
			renderers.Add(digitObjects[i].GetComponent<SpriteRenderer>());
		}

		CalculateConsumables();
		reader = GetComponent<TelnorixAnimator>();
		index = 0;
		currentX = transform.position.x;
		newX = transform.position.x;
		Refresh();



	}

	void Update(){

		if (!reader.IsPlaying() && opening){
			components.SetActive(true);
		}

		if (!reader.IsPlaying() && !opening){
			reader.GetSpriteRenderer().gameObject.SetActive(false);
		}

		if (currentX != newX){
			// The index is committed only when currentX equals newX exactly, so the slide ends
			// only once the ease lands on its target.
			currentX = Helpers.EaseDecel(currentX,newX,0.2f,0.05f);
			// Rest position is the menu's x plus 0.18, plus the sliding offset.
			itemWrapper.position = new Vector3(transform.position.x + 0.18f + currentX,itemWrapper.position.y);
			if (currentX == newX){
				itemWrapper.position = new Vector3(transform.position.x + 0.18f,itemWrapper.position.y);
				index = newIndex;
				Refresh();
			}
		}


	}

	public void Open(){
		if (!opening){
			CalculateConsumables();
			index = newIndex = 0;
			Refresh();
			reader.GetSpriteRenderer().gameObject.SetActive(true);
			reader.Play(s_expand,30,false,true);
			opening = true;
		}
	}

	public void Close(){
		if (opening){
			reader.Play(s_collapse,30,false,true);
			components.SetActive(false);
			opening = false;
		}
	}

	public void Right(){
		if (Consumables.Count > 1){
			// Any slide in progress is finished at once, committing its index and redrawing, so
			// repeated presses do not skip items.
			itemWrapper.position = new Vector3(transform.position.x,itemWrapper.position.y);
			index = newIndex;
			Refresh();
			// Kept within (-Count, Count); Refresh and Use wrap it into the consumables.
			newIndex = (newIndex + 1) % Consumables.Count;
			currentX = 0;
			newX = -0.5f;
			aSource.PlayOneShot(cursorMove,0.5f);

		}
	}

	public void Left(){
		if (Consumables.Count > 1){
			itemWrapper.position = new Vector3(transform.position.x,itemWrapper.position.y);
			index = newIndex;
			Refresh();
			// C# % keeps the sign: (0 - 1) % 3 is -1, which Mathf.Repeat later maps to item 2.
			newIndex = (newIndex - 1) % Consumables.Count;
			currentX = 0;
			newX = 0.5f;
			aSource.PlayOneShot(cursorMove,0.5f);

		}
	}

	public IEnumerator Use(){
		// Eating requires at least one consumable, the player on the ground and no eat sheet
		// already playing.
		if (Consumables.Count > 0 && Engine.armin.IsGrounded() && !Engine.armin.GetComponent<TelnorixAnimator>().IsPlayingSheet(Engine.armin.s_eat)){

			// Recorded before the wait, so it is set even if the eat is then interrupted.
			lastUsed = Consumables[(int)Mathf.Repeat(index, Consumables.Count)].item.itemName;
			Engine.armin.Eat();
			yield return new WaitForSeconds(0.5f);
			// If the eat sheet has stopped after 0.5 s, the item is kept.
			if (Engine.armin.GetComponent<TelnorixAnimator>().IsPlayingSheet(Engine.armin.s_eat)){
				GameSystem.data.ConsumeItem(Consumables[(int)Mathf.Repeat(index, Consumables.Count)].item);
				Consumables.Remove(Consumables[(int)Mathf.Repeat(index, Consumables.Count)]);
				// Rebuilds the list from the inventory, so the order follows the inventory again.
				CalculateConsumables();
				Refresh();
			}
		}
	}

	public bool IsOpen(){
		return opening;
	}

	// Private helpers
	private void Refresh(){
		ClearAll();
		if (Consumables.Count > 0){

			int modConsumables	= Consumables.Count;
			quantity			= Consumables[(int)Mathf.Repeat(index, modConsumables)].quantity;

			UpdateQuantity();

			// Mathf.Repeat wraps negative offsets too: index 0 with 3 items makes 0-2 wrap to
			// slot 1.
			item1.sprite = Engine.itemSpriteLookup[Consumables[(int)Mathf.Repeat(index - 2, modConsumables)].item.itemName];
			item2.sprite = Engine.itemSpriteLookup[Consumables[(int)Mathf.Repeat(index - 1, modConsumables)].item.itemName];
			item3.sprite = Engine.itemSpriteLookup[Consumables[(int)Mathf.Repeat(index, modConsumables)].item.itemName];
			item4.sprite = Engine.itemSpriteLookup[Consumables[(int)Mathf.Repeat(index + 1, modConsumables)].item.itemName];
			item5.sprite = Engine.itemSpriteLookup[Consumables[(int)Mathf.Repeat(index + 2, modConsumables)].item.itemName];

			label.text = Consumables[(int)Mathf.Repeat(index, modConsumables)].item.itemName;
		}
	}

	private void ClearAll(){
		item1.sprite = null;
		item2.sprite = null;
		item3.sprite = null;
		item4.sprite = null;
		item5.sprite = null;
		
		for (int i = 0; i < renderers.Count; i++){
			renderers[i].sprite = null;
		}
		label.text = string.Empty;
	}

	private void UpdateQuantity(){
		// Each decimal digit picks sprites 0–9 by value, and renderers beyond the digits get
		// sprite 10. For example, 42 on three renderers gives 4, 2 and then sprite 10.
		UIQuantChars = quantity.ToString().ToCharArray();
		for (int i = 0; i < renderers.Count; i ++){
			if (UIQuantChars.Length > i){
				renderers[i].sprite = sprites[int.Parse(UIQuantChars[i].ToString())];
			}
			else{
				renderers[i].sprite = sprites[10];
			}
		}
	}

	public void CalculateConsumables(){
		Consumables = new List<InventoryItem>();
		for (int i = 0; i < GameSystem.data.inventory.Count; i ++){
			// Only Consumable items are kept, in inventory order.
			if (GameSystem.data.inventory[i].item.kind.Equals(Item.ItemType.Consumable)){
				Consumables.Add(GameSystem.data.inventory[i]);
			}
		}
	}

}
