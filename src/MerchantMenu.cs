/*
 * Runs a shop page whose quantities live only as text in the UIQuantities labels and are parsed
 * back to numbers whenever they change, are totalled or are bought. Enabling the menu fills one
 * row per item. UpdateContent picks the row that the quantity buttons act on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Insignia;

public class MerchantMenu : MonoBehaviour
{
    private int index = 0;
    private int total = 0;

    public List<Item> items;
    public List<Text> UILabels;
    public List<Text> UIPrices;
    public List<Text> UIQuantities;
    public Text price;

    private bool startup = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (startup)
        {
            // SetupPage only sets the flag, so focus is placed on the next Update after the page
            // is filled.
            Engine.activeMenu.SetCursorToFocus();
            startup = false;
        }
    }

    public void SetupPage()
    {
        for (int i = 0; i < items.Count; i++)
        {
            // All three label lists must hold at least items.Count entries, matched to items by
            // index.
            UILabels[i].text = items[i].itemName;
            UIPrices[i].text = items[i].value.ToString();
            UIQuantities[i].text = "0";
        }
        index = 0;
        startup = true;
    }

    public void OnEnable()
    {
        Engine.activeMenu.ReturnToFirstFocus();
        SetupPage();
    }

    public void IncreaseQty()
    {
        UIQuantities[index].text = (int.Parse(UIQuantities[index].text) + 1).ToString();
        CalculateTotal();
    }

    public void DecreaseQty()
    {
        if(int.Parse(UIQuantities[index].text) > 0)
        {
            UIQuantities[index].text = (int.Parse(UIQuantities[index].text) - 1).ToString(); 
        }
        CalculateTotal();

    }

    public void UpdateContent(GameObject g)
    {
        int res = UIQuantities.IndexOf(g.GetComponent<Text>());
        if(res != -1)
        {
            index = res;
        }
    }

    public void CalculateTotal()
    {
        total = 0;
        for(int i = 0; i < items.Count; i++)
        {
            // Prices are read back from their labels, so 2 at 15 plus 1 at 10 gives $40.
            total += int.Parse(UIQuantities[i].text) * int.Parse(UIPrices[i].text);
        }
        price.text = "$" + total.ToString();
    }

    public void TryBuy()
    {
        Sprite s = null;
        if (GameSystem.data.money >= total)
        {
            for(int i = 0; i < items.Count; i++)
            {
                for(int j = 0; j < int.Parse(UIQuantities[i].text); j++)
                {
                    Engine.AddItem(new ItemData(items[i]));
                    // s ends as the sprite of the last unit added, so money is taken and the menu
                    // closed only if that sprite is not null; with every quantity at zero nothing
                    // changes.
                    s = items[i].sprite;
                }
            }
            if(s != null)
            {
                Engine.RemoveMoney(total);
                Engine.activeMenu.CloseMenu();
            }
        }
    }
}
