/*
 * Single-item card for days 1 to 6: it shows a day label, a quantity string and a sprite, and
 * switches colours and the pulsing animation among normal, ready-to-claim and claimed states.
 */
using UnityEngine;
using UnityEngine.UI;
public class DailyRewardDayCardSingle : MonoBehaviour
{
    public Text textDayName;
    public Text textQuantity;
    public Image imageItem;

    public Color blue, green, white, yellow, arena;

    public Image imageBackgroud;

    public GameObject selectedMode;

    public AnimateScalePopUp anim;
   
    public void SetInfoDay(string tdn, string tq, Sprite sp)
    {
        textDayName.text = tdn;
        textQuantity.text = tq;
        imageItem.sprite = sp;
    }

    public void SetReadyToClaim()
    {
        textDayName.color = white;
        textQuantity.color = white;
        imageBackgroud.color = green;
        SetPopUp(true);

        SetClaimedStatus(false);


    }

    /// <summary>
    /// Showing the claimed marker also stops the pulse, while hiding it leaves the pulse alone.
    /// This is why SetReadyToClaim can call this with false after starting the pulse.
    /// </summary>
    public void SetClaimedStatus(bool s)
    {
        selectedMode.SetActive(s);
        if (s)
            SetPopUp(false);
    }

    public void SetNormalStatus()
    {
        textDayName.color = blue;
        textQuantity.color = yellow;
        imageBackgroud.color = arena;
        SetPopUp(false);

    }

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
