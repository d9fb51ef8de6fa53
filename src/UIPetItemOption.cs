/*
 * An item action button that asks the pets manager to create its item in the world.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetItemOption : MonoBehaviour
{
    public Image imageItem;

    [HideInInspector]
    public UIPetView petView;

    [HideInInspector]
    public OpenItemCatalog itemCatalog;

    [HideInInspector]
    public PetItem petItem;

    /// <summary>
    /// Static and also set by UIItemInventory, so it holds the last item picked from either place.
    /// </summary>
    public static string currentItem;

    public void TouchItemOption()
    {
        if (petItem != null)
        {
            Debug.Log("<pet> - Touch Item Option "+petItem.id);
            currentItem = petItem.id;
            // Food, toys and energy are all instantiated the same way; any other class does
            // nothing.
            switch (petItem.classPetItem)
            {
                case ClassPetItem.FOOD:
                    petView.petsManager.InstantiateItem(itemCatalog, petItem);
                    break;
                case ClassPetItem.TOY:
                    petView.petsManager.InstantiateItem(itemCatalog, petItem);
                    break;
                case ClassPetItem.ENERGY:
                    petView.petsManager.InstantiateItem(itemCatalog, petItem);
                    break;
            }
        }
    }
}
