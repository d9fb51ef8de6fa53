/*
 * Computes the screen-dependent UI metrics and manages shared decorative elements for the login
 * and sign-up screens. Init writes button, input and advice sizes into LsuManager for the
 * orientation, and other components such as LsuSubscription size their controls from these. The
 * orientation also picks which set of four circle objects is active, and their Animators are
 * cached so that the trigger methods address only the visible set. Input blocking, preview masks
 * and the delayed preview coroutines are small helpers used by the flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LsuUiElements : MonoBehaviour
{
    LsuManager mainScript;

    public CanvasGroup containerPreviews;
    public Image blocker;

    public RectTransform mainCanvas;
    public RectTransform containerView;

    public AnimateScaleUpDown animLogoFinal;
    public List<UIPositionObject> posObjectsInitial;
    [Header("ANIM CIRCLES")]
    public GameObject crp;
    public GameObject cyp;
    public GameObject cpp;
    public GameObject cgp;

    public GameObject crl;
    public GameObject cyl;
    public GameObject cpl;
    public GameObject cgl;

    Animator animCircleRed;
    Animator animCircleYellow;
    Animator animCirclePurple;
    Animator animCircleGreen;

    [Header("PREVIEWS")]
    public CanvasGroup maskHidePreviews;
    public CanvasGroup maskHideTopCurve;
    public UIPreviewActivities uIPreviewActivities;

    public CanvasGroup mainCanvasGroup;
    /// <summary>
    /// The view container is sized to the full screen from LsuManager's width and height.
    /// </summary>
    private void Start()
    {
        mainScript = LsuManager.instance;
        containerView.sizeDelta = new Vector2(mainScript.width, mainScript.height);
    }

    /// <summary>
    /// Hides the main canvas and derives all base sizes. Portrait phone example, width 1080: button
    /// 720 by 160, input 720 by 120, colour option 96, advice 42, plan button 864 by 192. Landscape
    /// example, width 1920: button 384 by about 81.7, input height about 67.4.
    /// </summary>
    public void Init()
    {
        mainCanvasGroup = mainCanvas.GetComponent<CanvasGroup>();
        mainCanvasGroup.alpha = 0;

        // If the orientation is neither landscape nor portrait, the button and input sizes keep
        // their previous values, and no circles are activated.
        if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.landscape)
        {
            mainScript.wButtonNormal = mainScript.width * 0.2f;
            mainScript.hButtonNormal = mainScript.wButtonNormal / (4.7f);

            mainScript.wInputField = mainScript.wButtonNormal;
            mainScript.hInputField = mainScript.wInputField / 5.7f;

            SetCirclesLandscape();
        }
        else if (ViewManager.instance.GetOrientation() == ViewManager.ORIENTATION_SCREEN.portrait)
        {

            if (mainScript.isTablet)
            {
                mainScript.wButtonNormal = mainScript.width / 2;
            }
            else
            {
                mainScript.wButtonNormal = mainScript.width / 1.5f;
            }

            mainScript.hButtonNormal = mainScript.wButtonNormal / 4.5f;
            mainScript.wInputField = mainScript.wButtonNormal;
            mainScript.hInputField = mainScript.wInputField / 6;

            SetCirclesPortrait();

        }

        // The derived sizes all scale from the input field, so they follow whichever branch ran
        // above.
        mainScript.sColorOption = mainScript.hInputField * 80 / 100;
        mainScript.hAdvice = mainScript.hInputField * 35 / 100;
        mainScript.wButtonPlanMode = mainScript.wInputField * 1.2f;
        mainScript.hButtonPlanMode = mainScript.hInputField * 1.6f;

        ActivityManager.instance.ShowButtonExit(false);
    }

    /// <summary>
    /// Activates the portrait circles and caches their Animators; the landscape set is turned off
    /// so that only one set animates.
    /// </summary>
    public void SetCirclesPortrait()
    {
        crp.SetActive(true);
        animCircleRed = crp.GetComponent<Animator>();

        cyp.SetActive(true);
        animCircleYellow = cyp.GetComponent<Animator>();

        cpp.SetActive(true);
        animCirclePurple = cpp.GetComponent<Animator>();

        cgp.SetActive(true);
        animCircleGreen = cgp.GetComponent<Animator>();

        crl.SetActive(false);
        cyl.SetActive(false);
        cpl.SetActive(false);
        cgl.SetActive(false);
    }

    /// <summary>
    /// This activates the landscape circles and takes the animators from them. The portrait
    /// objects are then deactivated.
    /// </summary>
    public void SetCirclesLandscape()
    {
        crl.SetActive(true);
        animCircleRed = crl.GetComponent<Animator>();

        cyl.SetActive(true);
        animCircleYellow = cyl.GetComponent<Animator>();

        cpl.SetActive(true);
        animCirclePurple = cpl.GetComponent<Animator>();

        cgl.SetActive(true);
        animCircleGreen = cgl.GetComponent<Animator>();

        crp.SetActive(false);
        cyp.SetActive(false);
        cpp.SetActive(false);
        cgp.SetActive(false);
    }

    public void SetDisappearCirclesUp()
    {
        if (AllCirclesSet())
        {
            animCircleRed.SetTrigger("exit_up");
            animCircleYellow.SetTrigger("exit_up");
            animCirclePurple.SetTrigger("exit_up");
            animCircleGreen.SetTrigger("exit_up");
        }
    }

    public void SetAppearFromBottom()
    {
        if (AllCirclesSet())
        {
            animCircleRed.SetTrigger("appear_bottom");
            animCircleYellow.SetTrigger("appear_bottom");
            animCirclePurple.SetTrigger("appear_bottom");
            animCircleGreen.SetTrigger("appear_bottom");
        }
    }

    public void SetIdleCircle()
    {
        if (AllCirclesSet())
        {

            animCircleRed.SetTrigger("idle");
            animCircleYellow.SetTrigger("idle");
            animCirclePurple.SetTrigger("idle");
            animCircleGreen.SetTrigger("idle");
        }
    }

    /// <summary>
    /// Animators are null until SetCirclesPortrait or SetCirclesLandscape runs, so the trigger
    /// methods do nothing before Init.
    /// </summary>
    bool AllCirclesSet()
    {
        if (animCircleRed != null && animCircleYellow != null && animCirclePurple != null && animCircleGreen != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// With raycastTarget on, the blocker image catches pointer input, so controls behind it cannot
    /// be touched.
    /// </summary>
    public void EnableBlockerUI(bool run)
    {
        Debug.Log("<ui> - EnableBlockerUI " + run);

        if (run)
        {

            blocker.raycastTarget = true;
        }
        else
        {

            blocker.raycastTarget = false;
        }
    }

    /// <summary>
    /// The masks work inversely: showing previews makes the masks transparent, and hiding them
    /// makes the masks opaque.
    /// </summary>
    public void ShowPreviews(bool show = true)
    {
        if (show)
        {
            maskHidePreviews.alpha = 0;
            maskHideTopCurve.alpha = 0;
        }
        else
        {
            maskHidePreviews.alpha = 1;
            maskHideTopCurve.alpha = 1;
        }
    }

    /// <summary>
    /// Waits 0.3 seconds before clearing and stopping the previews, giving any running transition
    /// time to finish.
    /// </summary>
    public IEnumerator DestroyPreviews()
    {
        yield return new WaitForSeconds(0.3f);

        uIPreviewActivities.CleanColumns();
        uIPreviewActivities.StopTransition();
    }

    public IEnumerator HidePreviews()
    {
        yield return new WaitForSeconds(0.1f);
        uIPreviewActivities.EnableAlphaPreview(false);
    }

    /// <summary>
    /// Blocks input and, when a continue button is given, shows or hides its loader together with
    /// the blocker.
    /// </summary>
    public void DisableInteraction(bool go, UIButtonContinue uIButtonContinue = null)
    {
        Debug.Log("<ui> - DisableInteraction: " + go);

        EnableBlockerUI(go);

        if (uIButtonContinue != null)
        {
            uIButtonContinue.EnableLoader(go);
        }

    }

    /// <summary>
    /// Sets the vertical percentages of the three initial objects; with no country known, the
    /// percentages already set are kept, and the objects are enabled anyway.
    /// </summary>
    void SetPositionInitialView()
    {
        if (DataManager.instance.HaveCountry())
        {
            // The listed countries shift all three objects up by 5 to 7 points, from 48, 54 and 60
            // to 43, 48 and 53, which leaves room for the phone subscription button.
            if (DataManager.instance.FromIQ() || DataManager.instance.FromNO())
            {
                posObjectsInitial[0].percentage = 43;
                posObjectsInitial[1].percentage = 48;
                posObjectsInitial[2].percentage = 53;
            }
            else
            {
                posObjectsInitial[0].percentage = 48;
                posObjectsInitial[1].percentage = 54;
                posObjectsInitial[2].percentage = 60;
            }
        }

        posObjectsInitial[0].enabled = true;
        posObjectsInitial[1].enabled = true;
        posObjectsInitial[2].enabled = true;
    }
}
