using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The smithy: the work table with the forge menu, Berta with her shop, the Smith Syllabus and a
/// coin on the way in, a door back to the hub; and the journal's equipment page.
/// </summary>
public static partial class Scenes {

    public const string ForgeLevel = "06_Forge";

    static void BuildForgeLevel() {
        Instances(new Color(0.4f, 0.25f, 0.2f), "Music/Forge", null);
        Ground("Floor", new Vector2(0, -0.5f), new Vector2(40, 0.4f));
        Door("Door to 01_Start", new Vector2(-3, -0.34f), FirstLevel, "Door to 06_Forge", false);
        Drop("Items/Smith Syllabus", null, new Vector2(-2, -0.25f));
        Object.Instantiate(CoinPrefab(), new Vector3(-1.4f, -0.25f), Quaternion.identity);

        // Up by Berta or the table opens the menu. The table finds its menu among its parent's
        // children.
        GameObject berta = Actor("Berta", null, 1);
        Add<Berta>(berta).menu = BuildMerchantMenu(Obj("Merchant Menu"), "Items/Apple", "Items/Iron Ore", "Items/Leather Strip");
        OpensOnInteraction(berta);
        GameObject smithy = Obj("Smithy");
        GameObject table = Actor("Work Table", smithy.transform, 2.5f);
        Add<WorkTableTrigger>(table);
        OpensOnInteraction(table);
        BuildForgeMenu(Obj("Forge Menu", smithy.transform));
    }

    /// <summary>
    /// Eight rows of materials (forward puts one in the next slot, back takes the last out), four
    /// slots, the design's output, and the call to action that forges it.
    /// </summary>
    static void BuildForgeMenu(GameObject menuObject) {
        MenuController menu = Menu(menuObject, null);
        GameObject page = Obj("Forge", menuObject.transform);
        page.SetActive(false);
        Add<SpriteRenderer>(Obj("Sprite", page.transform));
        ForgeMenu forge = Add<ForgeMenu>(page);
        forge.forgeAnimations = Add<TelnorixAnimator>(page);
        forge.forgeAnimations.unscaledTime = true;
        LoadSheets(forge, "Sheets/ForgeMenu");
        forge.controller = menu;
        forge.pageTitle = Label("Title", page.transform);
        forge.pageTitle.text = "Forge";
        forge.pageIndex = Label("Page Number", page.transform);
        forge.CTA = Focus("Call", page.transform).GetComponent<Text>();
        UIFocus call = forge.CTA.GetComponent<UIFocus>();
        for (int i = 0; i < 8; i++) {
            UIFocus row = Focus("Material " + i, page.transform);
            forge.labels.Add(row.GetComponent<Text>());
            forge.values.Add(Label("Count " + i, page.transform));
            Wire(row.r, () => menu.SetFocus(call));
            Wire(row.f, forge.SelectItem);
            Wire(row.b, forge.DeselectItem);
        }
        Column(menu, forge.labels.Select(l => l.GetComponent<UIFocus>()).ToArray());
        for (int i = 0; i < 4; i++) {
            forge.materialLabels.Add(Label("Slot " + i, page.transform));
            forge.materialSprites.Add(Add<SpriteRenderer>(Obj("Slot Icon " + i, page.transform)));
        }
        forge.designUI = Obj("Design", page.transform);
        forge.designUI.SetActive(false);
        forge.resultLabel = Label("Result", forge.designUI.transform);
        forge.resultSprite = Add<SpriteRenderer>(Obj("Result Icon", forge.designUI.transform));
        Wire(call.l, () => menu.SetFocus(forge.labels[0].GetComponent<UIFocus>()));
        Wire(call.f, forge.Forge);
        Wire(call.b, forge.DeselectItem);
        menu.focus = forge.labels[0].GetComponent<UIFocus>();
    }

    /// <summary>
    /// A row for each item: name, price and the quantity entry (right and left change it, forward
    /// buys), and the total.
    /// </summary>
    static MenuController BuildMerchantMenu(GameObject menuObject, params string[] items) {
        MenuController menu = Menu(menuObject, null);
        GameObject page = Obj("Shop", menuObject.transform);
        page.SetActive(false);
        MerchantMenu shop = Add<MerchantMenu>(page);
        shop.price = Label("Total", page.transform);
        for (int i = 0; i < items.Length; i++) {
            shop.items.Add(Resources.Load<Insignia.Item>(items[i]));
            shop.UILabels.Add(Label("Name " + i, page.transform));
            shop.UIPrices.Add(Label("Price " + i, page.transform));
            UIFocus quantity = Focus("Quantity " + i, page.transform);
            shop.UIQuantities.Add(quantity.GetComponent<Text>());
            Wire(quantity.r, shop.IncreaseQty);
            Wire(quantity.l, shop.DecreaseQty);
            Wire(quantity.f, shop.TryBuy);
        }
        Column(menu, shop.UIQuantities.Select(q => q.GetComponent<UIFocus>()).ToArray());
        menu.focus = shop.UIQuantities[0].GetComponent<UIFocus>();
        return menu;
    }

    /// <summary>
    /// The journal's equipment page: each design as ?????, its name with ! (known) or F (forged).
    /// It stays shut until the journal turns to it.
    /// </summary>
    static GameObject BuildEquipmentPage(Transform pages, JournalPageAnimator animator) {
        GameObject page = Obj("Equipment", pages);
        page.SetActive(false);
        EquipmentPage equipment = Add<EquipmentPage>(page);
        equipment.animator = animator;
        equipment.pageIndex = Label("Page Number", page.transform);
        for (int i = 0; i < 10; i++) {
            equipment.labels.Add(Focus("Design " + i, page.transform).GetComponent<Text>());
            equipment.values.Add(Label("Status " + i, page.transform));
        }
        Add<UIFocusGroup>(page).focus = equipment.labels[0].GetComponent<UIFocus>();
        return page;
    }
}
