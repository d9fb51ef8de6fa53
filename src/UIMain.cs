using UnityEngine;

/// <summary>
/// The main HUD over the houses menu, the world and the pet view: the child's avatar and coins, the
/// passport, the language buttons and the background music.
/// </summary>
public class UIMain : MonoBehaviour
{
    public enum MODE_UI_MAIN
    {
        Home,
        Pet,
        World
    }

    public static MODE_UI_MAIN currentMode;
    // 1 on phones; on tablets the HUD is drawn smaller.
    public static float scaler = 1f;
    public static bool isOpeningDailyReward;

    public UICoinsIndicator coinsIndicator;
    public UIAvatarWorldView avatar;
    public UIHandMove uIHandTouchPassportButton;
    public UIHandMove uIHandTouchPassport;
    public UIHandMove uIHandMovePassportGridClose;
    public UIPassportBookActivity passportBookActivity;
    public GameObject btSkipTutorial;
    public RectTransform contButtonsTopLeft;
    public Canvas canvasUIMain;
    public UIPetSelectorView prefabViewPetSelection;

    void Start()
    {
        scaler = ViewManager.instance.IsTablet() ? 0.7f : 1f;
    }

    public void RefreshUIMain()
    {
        coinsIndicator.RefreshCoins();
        OpenChild child = ChildrenManager.instance.currentOpenChild;
        if (child != null)
        {
            avatar.SetNameChildren(child.name);
            avatar.SetAvatarColorBackground(child.colorAvatar);
        }
    }

    /// <summary>Plays the world music unless the player switched the background sound off.</summary>
    public void PlaySoundBackground()
    {
        if (DataManager.SOUND_BACKGROUND_APP == 1)
            ViewManager.instance.ChangeSoundBackground();
    }

    public void StopSoundBackground()
    {
        ViewManager.instance.soundWorld.Stop();
    }

    /// <summary>Shows or hides the passport book the onboarding explains.</summary>
    public void DisplayPassportOnboarding(bool show)
    {
        passportBookActivity.gameObject.SetActive(show);
    }

    /// <summary>The passport button: while the first visit's onboarding points its hand at it, the touch shows the
    /// passport book; else it opens the passport.</summary>
    public void TouchButtonPassport()
    {
        if (CompanionWorldOnBoarding.canTouchPassportWinned && ViewManager.instance.focusEffectPassport.activeSelf)
            WorldManager.instance.companionWorldOnBoarding.SetStepOnboarding(2);
        else
            ViewManager.instance.ShowWindowsPassport(true);
    }

    public void SetLang(DataManager.LANGUAGE lang)
    {
        switch (lang)
        {
            case DataManager.LANGUAGE.ES:
                DataManager.instance.SetES();
                break;
            case DataManager.LANGUAGE.EN:
                DataManager.instance.SetEN();
                break;
            case DataManager.LANGUAGE.AR:
                DataManager.instance.SetAR();
                break;
            case DataManager.LANGUAGE.PT:
                DataManager.instance.SetPT();
                break;
        }
        RefreshUIMain();
    }

    public void SetUIModeHome()
    {
        SetMode(MODE_UI_MAIN.Home);
    }

    public void SetUIModePet()
    {
        SetMode(MODE_UI_MAIN.Pet);
    }

    public void SetUIModeWorld()
    {
        SetMode(MODE_UI_MAIN.World);
    }

    void SetMode(MODE_UI_MAIN mode)
    {
        currentMode = mode;
        contButtonsTopLeft.gameObject.SetActive(mode != MODE_UI_MAIN.Pet);
        avatar.ResizeCoinsContainer();
    }

    /// <summary>Opens the pet selector over the HUD, for a child who has no pet yet.</summary>
    public void CreateViewPetSelection()
    {
        Instantiate(prefabViewPetSelection, canvasUIMain.transform);
    }
}
