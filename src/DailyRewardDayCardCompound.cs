/*
 * Drives the day-7 reward card, which holds several items. DailyCompoundItem shows one item's
 * sprite and "+amount". DailyRewardDayCardCompound fills a fixed pool of those slots and switches
 * the card among normal, ready-to-claim and claimed looks. It also switches between a closed
 * chest, an open chest and the revealed item list. Normal status closes the chest again, and
 * ShowItems is the step that hides the chest and reveals the items.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyCompoundItem : MonoBehaviour
{
    public Text textQuantity;
    public Image imageItem;
    public void SetInfo(DailyCompoundItemObject item)
    {
        imageItem.sprite = item.spr;
        textQuantity.text = "+"+ item.amount.ToString();
    }
}

public class DailyCompoundItemObject
{
    public Sprite spr;
    public int amount;
}
public class DailyRewardDayCardCompound : MonoBehaviour
{
    public GameObject itemsModule;
    public Text textDayName;
    public Image imageChest;
    public List<Sprite> imgsChests;

    public Color blue, green, white, yellow,arena,purple;

    public Image imageBackgroud;

    public GameObject selectedMode;

    public DailyCompoundItem[] compundedItems;

    public AnimateScalePopUp anim;


    /// <summary>
    /// Every slot is hidden first, then one slot per item is filled and shown in order, so slots
    /// left over from an earlier call stay hidden. There must be no more items than compundedItems
    /// slots, or the index runs past the array.
    /// </summary>
    public void SetInfoDay(string tdn, DailyCompoundItemObject[] items)
    {
        textDayName.text = tdn;

        foreach (var item in compundedItems)
            item.gameObject.SetActive(false);

        int i = 0;
        foreach (var item in items)
        {
            compundedItems[i].SetInfo(item);
            compundedItems[i].gameObject.SetActive(true);
            i++;
        }
    }

    public void SetNormalStatus()
    {
        textDayName.color = blue;
        imageBackgroud.color = arena;
        SetPopUp(false);

        SetChestClosed();
    }

    public void SetReadyToClaim()
    {
        textDayName.color = white;
        imageBackgroud.color = purple;
        SetPopUp(true);

        SetClaimedStatus(false);


    }

    public void SetClaimedStatus(bool s)
    {
        selectedMode.SetActive(s);
        if (s)
            SetPopUp(false);
    }

    public void SetChestClosed()
    {
        imageChest.gameObject.SetActive(true);
        // Index 0 is the closed sprite and index 1 the open one, so imgsChests needs at least two
        // entries.
        imageChest.sprite = imgsChests[0];

        itemsModule.SetActive(false);
    }

    public void SetChestOpen()
    {
        imageChest.sprite = imgsChests[1];
    }

    public void ShowItems()
    {
        SetChestOpen();
        imageChest.gameObject.SetActive(false);
        itemsModule.SetActive(true);
    }

    /// <summary>
    /// Turning the pulse off also resets the scale to 1, so the card does not stay at whatever size
    /// the animation left it.
    /// </summary>
    public void SetPopUp(bool s)
    {
        if (s)
        {
            anim.enabled = true;
        }
        else
        {
            anim.enabled = false;
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
    }
}
