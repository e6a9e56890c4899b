/*
 * Forwards a menu-open request to the assigned MenuController.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Berta : MonoBehaviour
{
    public MenuController menu;

    public void OpenMenu()
    {
        menu.OpenMenu();
    }
}
