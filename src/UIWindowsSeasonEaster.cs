/*
 * Runs the Easter egg window. It shows how many eggs the current child has collected, kept in
 * PlayerPrefs under a per-child key, and their value at three coins per egg. Redeeming adds those
 * coins, locally in free mode or through an API request. ProccessCoinEaster then zeroes the eggs,
 * credits the student or open child, saves, refreshes the UI and closes the window. canTouchRedeem
 * ignores further redeem taps while a request is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIWindowsSeasonEaster : MonoBehaviour
{
    // INITIAL
    public RectTransform rectWindows;
    public GameObject view1;
    public GameObject view2;

    // SECTION VARIABLES
    [Header("VALUES")]
    public Text textEggsCaptured;
    public Text textEggsCapturedV2;
    public Text textEggsCoins;

    /// <summary>
    /// Cleared when AddCoins starts and set back on each outcome, so repeat taps during a request
    /// do nothing.
    /// </summary>
    private bool canTouchRedeem = true;
    /// <summary>
    /// Coins per egg: 4 eggs redeem for 12 coins.
    /// </summary>
    private int xEGG = 3;

    // RESPONSIVE
    private float wW;
    private float hW;

    // CHGANGE SIZE UI
    public void SetSizeUI()
    {
        ViewManager.instance.ReviewSizeDevice();

        // w and h
        float w = DataManager.instance.width;
        float h = DataManager.instance.height;

        // Both branches use 70% of the width; height is 110% of the window width, so 1000 wide
        // gives 700 by 770.
        if (ViewManager.instance.IsTablet())
        {
            wW = w * 70 / 100;
        }
        else
        {
            wW = w * 70 / 100;
        }
        hW = wW * 110 / 100;

        rectWindows.sizeDelta = new Vector2(wW, hW);
    }

    //REFRESH VALUE
    public void RefreshValueEggs()
    {
        // The key always uses the open child's id, so id 12 reads SEASON_EGGS_12; a missing key
        // counts as 0 eggs.
        int eggs = PlayerPrefs.GetInt("SEASON_EGGS_" + ChildrenManager.instance.currentOpenChild.childId.ToString(), 0);

        textEggsCaptured.text = eggs.ToString();
        textEggsCapturedV2.text = eggs.ToString();
        textEggsCoins.text = (eggs * xEGG).ToString();
    }

    //SET VIEW INITIAL
    public void SetViewInitial()
    {
        view1.SetActive(true);
        view2.SetActive(false);

        RefreshValueEggs();
    }

    //SET VIEW RABBIT REDEEM
    public void SetViewRabbitRedeem()
    {
        view2.SetActive(true);
        view1.SetActive(false);

        RefreshValueEggs();
    }

    //TOUCH OK BUTTON
    public void TouchGotIt()
    {
        gameObject.SetActive(false);
    }

    //OnClick add Coins
    public void TouchRedeem()
    {
        // Nothing happens with zero eggs or while a redeem is already in progress.
        if (PlayerPrefs.GetInt("SEASON_EGGS_" + ChildrenManager.instance.currentOpenChild.childId.ToString(), 0) > 0)
        {
            if (canTouchRedeem)
            {
                // Reads the egg count again and sends its coin value.
                AddCoins(PlayerPrefs.GetInt("SEASON_EGGS_" + ChildrenManager.instance.currentOpenChild.childId.ToString(), 0) * xEGG);

                DataManager.instance.DHEvent("season_easter_redeem");
            }
        }
    }

    //OnClick close window
    public void TouchExit()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The eggs are zeroed first, so the same eggs can't be credited a second time.
    /// </summary>
    public void ProccessCoinEaster(int coins)
    {
        //PlayerPrefs delete easter
        PlayerPrefs.SetInt("SEASON_EGGS_" + ChildrenManager.instance.currentOpenChild.childId.ToString(), 0);

        // In school mode the coins go to the current student, otherwise to the open child; the
        // same one is read, increased and written back.
        int c = 0;
        if (DataManager.schoolMode)
        {
            //student
            c = ChildrenManager.instance.currentStudent.coins;
        }
        else
        {
            c = ChildrenManager.instance.currentOpenChild.coins;
        }
        c += coins;
        if (DataManager.schoolMode)
        {
            //student
            ChildrenManager.instance.currentStudent.coins = c;
        }
        else
        {
            ChildrenManager.instance.currentOpenChild.coins = c;
        }
        // Saves the user data, then refreshes the child and the coin indicator so the new total
        // shows.
        DataManager.instance.SaveOpenUserData();
        ChildrenManager.instance.RefreshCurrentChild();
        ViewManager.instance.uIMain.coinsIndicator.RefreshCoins();

        // MESSAGE COMPANION
        ViewManager.instance.bannerCompanion.ShowCongratsMessage();

        gameObject.SetActive(false);
    }

    //add coins
    public void AddCoins(int coins)
    {
        //GET CHILD
        canTouchRedeem = false;
        // canTouchRedeem is cleared before this check. Free mode credits the coins locally at once
        // with no request and re-enables redeem.
        if (DataManager.instance.InFreeMode())
        {
            canTouchRedeem = true;
            ProccessCoinEaster(coins);
        }
        else
        {
            if (DataManager.instance.CheckInternetFast())
            {
                // This placeholder is always replaced by one of the two branches below.
                OpenChild ochild = new OpenChild();
                if (DataManager.schoolMode)
                {
                    //student
                    ochild = ChildrenManager.instance.currentStudent;
                }
                else
                {
                    ochild = ChildrenManager.instance.currentOpenChild;
                }

                //are null
                if (ochild.childId != 0)
                {
                    Debug.Log("<coins><season> - BEGIN ADDED COINS " + coins.ToString());

                    UnityWebRequest request = DataManager.instance.apiChild.PUT_Add_Coins(ochild, coins);
                    // WFR reports a result code: 1 credits the coins, and 41 is handled as an
                    // expired token.
                    DataManager.instance.apiChild.WFR(request, (int code) =>
                    {
                        canTouchRedeem = true;
                        switch (code)
                        {
                            case 1:
                                Debug.Log("<coins><season> - ADDED COINS " + coins.ToString());

                                ProccessCoinEaster(coins);
                                break;
                            case 41: //error token
                                ViewManager.instance.ShowWindowAdviceExpiredSession(true);

                                // The window closes without zeroing the eggs, so they stay
                                // available to redeem later.
                                gameObject.SetActive(false);
                                break;
                            default:
                                Debug.LogError("<coins><season> - ERROR - General");

                                //ADD THIS COINS TO SETTING LOG
                                DataManager.instance.AddLogInCoinsWon(new ChildCoinDTO(ochild.childId, coins));
                                break;
                        }
                    });
                }
                else
                {
                    // A child id of 0 means no request is sent; redeem is simply re-enabled.
                    canTouchRedeem = true;
                }
            }
            else
            {
                canTouchRedeem = true;
                ViewManager.instance.bannerCompanion.ShowNeedInternetMessage();
            }
        }
    }
}
