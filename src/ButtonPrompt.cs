/*
 * Shows the sprite for one input button: the gamepad button image without a background, or the
 * keyboard key image with a background. The sprite refreshes on Start, whenever GameSystem reports
 * an input change, and on enable once both sprite dictionaries exist.
 */
using UnityEngine;

public class ButtonPrompt : MonoBehaviour
{
	private void Start()
	{
		this.CheckInput();
	}

	private void Update()
	{
		if (GameSystem.inputChanged)
		{
			this.CheckInput();
		}
	}

	private void OnEnable()
	{
		if (GameSystem.keyCodeToSpriteDictionary != null && GameSystem.buttonToSpriteDictionary != null)
		{
			this.CheckInput();
		}
	}

	private void CheckInput()
	{
		if (GameSystem.usingGamepad)
		{
			this.buttonSprite.sprite = GameSystem.buttonToSpriteDictionary[this.button];
			this.backgroundSprite.enabled = false;
			return;
		}
		// For keyboard input, the button is first mapped to its key code, and that key code is
		// looked up for the sprite.
		this.buttonSprite.sprite = GameSystem.keyCodeToSpriteDictionary[InputConfig.GetKeyCodeFromButton(this.button)];
		this.backgroundSprite.enabled = true;
	}

	public SpriteRenderer buttonSprite;

	public SpriteRenderer backgroundSprite;

	public InputConfig.InputButton button;
}
