/*
 * Sets the sign-up and login progress bar from the current view index, using a step size chosen
 * per mode. With MENA_MODE, sign-up view 3 gives 3 × 11.111111 ≈ 33.3. Otherwise it gives 3 × 12.5
 * = 37.5. The bar starts transparent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class LsuBar : MonoBehaviour
{
    #region INIT
    private LsuManager mainScript;
    public UIBarLoginSignUp barProgress;
    public CanvasGroup cgBarProgress;
    public float incrementByStepSingUp;
    public float incrementByStepLogin;

    void Start() {
        mainScript = LsuManager.instance;
        cgBarProgress.alpha = 0;
    }
    #endregion

    public void Init() {
        if (DataManager.instance.MENA_MODE) {
            incrementByStepSingUp = 11.111111f;
            incrementByStepLogin = 25f;
        } else {
            incrementByStepSingUp = 12.5f;
            incrementByStepLogin = 25f;
        }
    }

    /// <summary>
    /// Init runs on every call, so the step size always follows the current MENA_MODE value.
    /// </summary>
    public void SetProgressBarSingUp() {
        Init();
        barProgress.SetProgress(mainScript.lsuView.indexView * incrementByStepSingUp);
    }

    public void SetProgressBarLogin() {
        Init();
        barProgress.SetProgress(mainScript.lsuView.indexView * incrementByStepLogin);
    }
}
