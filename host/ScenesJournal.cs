using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The journal's items and abilities pages, each inactive until a bumper turns to it.
/// </summary>
public static partial class Scenes {

    /// <summary>
    /// Eight inventory rows with their quantities (Up and Down move among the filled ones), the
    /// page count, the focused item's description and sprite.
    /// </summary>
    static GameObject BuildItemPage(Transform pages, JournalPageAnimator animator) {
        GameObject page = Obj("Items", pages);
        page.SetActive(false);
        ItemPage items = Add<ItemPage>(page);
        items.animator = animator;
        Rows(page, 8, items.labels, items.values);
        items.pageIndex = Label("Index", page.transform);
        items.itemDescription = Label("Description", page.transform);
        items.sprite = Add<SpriteRenderer>(Obj("Item Sprite", page.transform));
        return page;
    }

    /// <summary>
    /// Ten rows and the page count, filled from the inventory as the page opens.
    /// </summary>
    static GameObject BuildAbilitiesPage(Transform pages, JournalPageAnimator animator) {
        GameObject page = Obj("Abilities", pages);
        page.SetActive(false);
        AbilitiesPage abilities = Add<AbilitiesPage>(page);
        abilities.animator = animator;
        Rows(page, 10, abilities.labels, abilities.values);
        abilities.pageIndex = Label("Index", page.transform);
        return page;
    }

    /// <summary>
    /// A page's rows: an entry and a value each, each entry's Up and Down wired to its neighbours,
    /// the first taking the focus.
    /// </summary>
    static void Rows(GameObject page, int count, List<Text> labels, List<Text> values) {
        MenuController menu = page.transform.parent.parent.GetComponent<MenuController>();
        for (int i = 1; i <= count; i++) {
            labels.Add(Focus(page.name + " " + i, page.transform).GetComponent<Text>());
            values.Add(Label("Value " + i, page.transform));
        }
        Column(menu, labels.Select(l => l.GetComponent<UIFocus>()).ToArray());
        Add<UIFocusGroup>(page).focus = labels[0].GetComponent<UIFocus>();
    }
}
