/*
 * Shows or hides its own object. When interactable, a click asks the nearest MenuHandler among its
 * parents to open the in-app purchase shop, and does nothing if no such handler exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinCounter : MonoBehaviour
{
    public bool isInteractable = true;

    public void Show()
    {
        base.gameObject.SetActive(true);
    }

    public void Hide()
    {
        base.gameObject.SetActive(false);
    }

    public void OnClickIap()
    {
        if (this.isInteractable)
        {
            MenuHandler componentInParent = base.GetComponentInParent<MenuHandler>();
            if (componentInParent != null)
            {
                componentInParent.TransitionToNextScreen(Utils.Menus.IAPShop);
            }
        }
    }
}
