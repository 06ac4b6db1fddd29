/*
 * On click, limits the mini shop menu to this button's single category.
 */
using UnityEngine;

public class MiniShopCurrencyButton : MonoBehaviour 
{
    public MiniShopMenu miniShopMenu;
    public string category;

	void OnClick()
	{
        miniShopMenu.SetActiveCategories(new string[] {category},null);
	}
}
