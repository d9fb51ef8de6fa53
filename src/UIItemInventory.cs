/*
 * A single slot in the pet inventory grid that shows one of three states: an empty circle, a plus
 * sign that leads to the store, or an owned item with its sprite and a quantity badge. The pet
 * view fills petView, petItem and itemCatalog before the slot can be touched. Touching an item
 * slot stores its id in UIPetItemOption.currentItem and plays a press-and-release scale animation.
 * It then chooses the confirmation window's mode from whether the pet may use the item and, for
 * consumables, whether the item is already active on the open pet. Touching the plus slot swaps
 * the inventory for the store.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIItemInventory : MonoBehaviour
{
    /// <summary>
    /// The mode decides what TouchUIItem does; a slot in MODE_EMPTY ignores touches.
    /// </summary>
    public enum modeUIItem {MODE_EMPTY, MODE_PLUS, MODE_ITEM};

    [Header("UI")]
    public GameObject imageItem;
    public GameObject plusSymbol;
    public GameObject emptyCircle;
    public AnimateScaleUpDown animateTouch;
    [Header("COLORS BAR")]
    public Color colorGreen;
    public Color colorGreenBorder;
    public Color colorRed;
    public Color colorRedBorded;
    [Header("TEXT QUANTITY")]
    public Text textQuantity;
    public RectTransform barQuantity;
    public RectTransform circleImage;
    [HideInInspector]
    public UIPetView petView;
    [HideInInspector]
    public PetItem petItem;
    [HideInInspector]
    public OpenItemCatalog itemCatalog;
    public modeUIItem mode;
    /// <summary>
    /// Static, so every slot shares the value from the most recent SetQuantity call.
    /// </summary>
    public static float spaceByCharacter;

    void Start ()
	{
    }

    public void SetModeEmpty() {
        mode = modeUIItem.MODE_EMPTY;
        imageItem.SetActive(false);
        barQuantity.gameObject.SetActive(false);
        plusSymbol.SetActive(false);
    }

    public void SetModePlus()
    {
        mode = modeUIItem.MODE_PLUS;
        imageItem.gameObject.SetActive(false);
        barQuantity.gameObject.SetActive(false);
    }

    public void SetModeItem() {
        mode = modeUIItem.MODE_ITEM;
        emptyCircle.SetActive(false);
        plusSymbol.SetActive(false);
    }

    /// <summary>
    /// Each character gets 60% of the bar height in width, but a single character gets a square
    /// bar. For heightBar 30, "12" gives 18 per character and a 36x30 bar, while "5" gives a 30x30
    /// bar; both are placed at (10, 30).
    /// </summary>
    public void SetQuantity(string n, float heightBar) {
        textQuantity.text = n;
        spaceByCharacter = (heightBar * 60) / 100;
        if (n.Length != 1)
        {
            barQuantity.sizeDelta = new Vector2(spaceByCharacter * n.Length, heightBar);
            
        }
        else
        {
            barQuantity.sizeDelta = new Vector2(heightBar, heightBar);
        }
        barQuantity.anchoredPosition = new Vector2(heightBar / 3, heightBar );
    }

    /// <summary>
    /// The sprite is loaded by path UIPetView.pathSprite plus id; if nothing loads there, the
    /// image's sprite is set to null.
    /// </summary>
    public void SetSprite(string id) {
        Image im = imageItem.GetComponent<Image>();
        if (im != null) {
            im.sprite = Resources.Load(UIPetView.pathSprite + id, typeof(Sprite)) as Sprite;
        }
    }

    /// <summary>
    /// Touches item Inventariy, abre ventana de consejo personalizado por item.
    /// </summary>
    public void TouchUIItem() {
        if (mode.Equals(modeUIItem.MODE_ITEM)) // select
        {
            Debug.Log("<ui><pet> - Touch Item "+petItem.id);
            // Shared with UIPetItemOption, so later item actions know which item was picked.
            UIPetItemOption.currentItem = petItem.id;
            
            animateTouch.SetAnimToTarget();
            // DoneTouch returns the scale to its origin once the animation has had secondsToTarget
            // to reach its target.
            StartCoroutine(DoneTouch());

            // If the pet may not use the item, the window only acknowledges with OK. A
            // non-consumable always opens in use mode, and a consumable opens in remove mode when
            // it is already active.
            if (ChildrenManager.instance.ItemEnableForPet(itemCatalog.name))
            {
                if (itemCatalog.consumable) {
                    if (ItemActived(itemCatalog.name))
                    {
                        petView.SetWindowsModeRemove();
                    }
                    else {
                        petView.SetWindowsModeUse();
                    }
                }
                else {
                    petView.SetWindowsModeUse();
                }
            }
            else {
                petView.SetWindowsModeOK();
            }
            petView.SetInfoItemInExampleWindows(itemCatalog);
            petView.ShowWindowsConfirmation();


        }else if(mode.Equals(modeUIItem.MODE_PLUS)){
            Debug.Log("<ui><pet> - Touch Item Plus");
            // The plus slot replaces the inventory with the store.
            petView.HideInventory();
            petView.ShowPetStore();
        }
    }

    IEnumerator DoneTouch()
    {
        yield return new WaitForSeconds(animateTouch.secondsToTarget);
        animateTouch.SetAnimToOrigin();
    }


    /// <summary>
    /// Retorna true o false, del item actived en la mascota seleccionada. Identifica del item  por id.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    bool ItemActived(string id) {
        // This is a linear scan with exact string equality over the open pet's active items, and
        // the caller passes the catalog name rather than the item id.
        foreach (string itemId in ChildrenManager.instance.currentOpenPet.activeItems)
        {
            if (itemId == id)
            {
                return true;
            }
        }
        return false;
    }
}
