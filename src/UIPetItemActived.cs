/*
 * The icon of an item already active on the pet; touching it opens the confirmation window in
 * remove mode for that item, and does nothing while itemCatalog is unset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPetItemActived : MonoBehaviour
{
    public Image imageItem;

    [HideInInspector]
    public UIPetView petView;

    [HideInInspector]
    public PetItem petItem;

    [HideInInspector]
    public OpenItemCatalog itemCatalog;

    public void TouchItemActived() {
        Debug.Log(" - Touch Item Actived");
        if (itemCatalog != null)
        {
            petView.SetWindowsModeRemove();
            petView.SetInfoItemInExampleWindows(itemCatalog);
            petView.ShowWindowsConfirmation();
        }
    }
}
