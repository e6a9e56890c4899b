/*
 * Shows GameSystem.data.money as digit sprites that count toward the current amount and then fade.
 * Update eases a float toward the target, redraws the digits whenever the shown value changes, and
 * fades the digits and coin icon after 1.5 seconds without change unless a menu is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIMoneyScript : MonoBehaviour {

    public List<GameObject> digitObjects; 
    public List<Sprite> sprites;
	public SpriteRenderer coinSprite;

    List<Transform> transforms;
    List<SpriteRenderer> renderers;

    float UIMoneyfloat;
    int UIMoney;
    char[] moneyChars;
    char[] UIMoneyChars;

	float updateTime;

    void Start () {

        transforms = new List<Transform>();
        renderers = new List<SpriteRenderer>();

        for(int i = 0; i < digitObjects.Count; i++) {
            transforms.Add(digitObjects[i].transform);
            renderers.Add(digitObjects[i].GetComponent<SpriteRenderer>());
        }

    }

	void Update () {


		// An open menu forces full opacity every frame, overriding the fade below.
		if(Engine.activeMenu != null) {
			for(int i = 0; i < renderers.Count; i++) {
				renderers[i].color = new Color(1,1,1,1);
			}
			coinSprite.color = new Color(1,1,1,1);
		}

        if(UIMoneyfloat != GameSystem.data.money) {

			updateTime = Time.time;
			
            UIMoneyfloat = Helpers.EaseDecel(UIMoneyfloat, GameSystem.data.money, 0.4f);
            // Snaps to the target once within 1, so the inequality above can turn false and
            // redrawing stops.
            if(Mathf.Abs(UIMoneyfloat - GameSystem.data.money) < 1) {
                UIMoneyfloat = GameSystem.data.money;
            }
            UIMoney = (int)UIMoneyfloat;
            UpdateUIMoney();
        }

		if(Engine.activeMenu == null && Time.time - updateTime > 1.5f) {
			coinSprite.color = new Color(1, 1, 1, Helpers.Step(coinSprite.color.a, 0, 0.2f, 3));
			for(int i = 0; i < renderers.Count; i++) {
				renderers[i].color = new Color(1,1,1, Helpers.Step(renderers[i].color.a, 0, 0.33f, 5));
			}
		}
    }

    void UpdateUIMoney() {
        UIMoneyChars = UIMoney.ToString().ToCharArray();
        
        for(int i = 0; i < renderers.Count; i++) {
            renderers[i].color = new Color(1, 1, 1, 1);
            // Fills renderers from the left, one digit each, and sprites[10] after the last digit:
            // 305 on five renderers gives sprites 3, 0, 5, 10, 10.
            if(UIMoneyChars.Length > i) {
                renderers[i].sprite = sprites[int.Parse(UIMoneyChars[i].ToString())];
            } else {
                renderers[i].sprite = sprites[10];
            }
        }

		coinSprite.color = new Color(1,1,1,1);

    }
}
