/*
 * A store tile for one item. Buy availability toggles a greyscale material on its image, and
 * touching it shows either the purchase confirmation or the not-enough-coins window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetItemStore : MonoBehaviour
{
    public Image imageItem;
    public Text nameItem;
    public Text priceItem;

    public Material matGreyscale;

    public OpenItem item;
    public OpenItemCatalog itemCatalog;
    public PetItem petItem;

    [HideInInspector]
    public bool enableToBuy = false;

    public UIPetView petView;
    
    public void EnableToBuyItem() {
        enableToBuy = true;
        SetNormalMaterial();
    }

    public void DisableToBuyItem() {
        enableToBuy = false;
        SetMaterialGreyscale();
    }

    void SetMaterialGreyscale() {
        imageItem.material = matGreyscale;
    }

    void SetNormalMaterial()
    {
        // A null material makes the Image use its default material again.
        imageItem.material = null;
    }

    /// <summary>
    /// It only returns the loaded sprite and assigns it to nothing.
    /// </summary>
    public Sprite SetImage(string id) {
        return Resources.Load(UIPetView.pathSprite + id, typeof(Sprite)) as Sprite;
    }

    public void DisplayWindows() {
        Debug.Log("<ui><pet> = DisplayWindows() - enableToBuy: "+enableToBuy.ToString());
        if (enableToBuy)
        {
            DisplayConfirmation();
        }
        else {
            DisplayNotHaveCoin();
        }
    }

    public void DisplayConfirmation() {
        // Buy mode is set only on the store tab; on any other tab the window keeps whatever mode
        // it had.
        if (UIPetView.currentTab.Equals(UIPetView.inTab.inStore))
        {
            petView.SetWindowsModeBuy();
        }
        petView.SetInfoItemInExampleWindows(itemCatalog);
        petView.ShowWindowsConfirmation();
    }

    public void DisplayNotHaveCoin() {
        petView.ShowWindowsNotCoin();
    }
}
