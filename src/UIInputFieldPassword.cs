/*
 * Adds an eye toggle to a validated input field that switches the text between masked and plain.
 * While the text is plain, the eye shows the hide sprite; while the text is masked, it shows the
 * visible sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIInputFieldPassword : UIInputField
{
    [Header("EYE")]
    public Image imgEye;

    [Header("ICONS VISIBILITY")]
    public Sprite eyeVisible;
    public Sprite eyeHide;

    [HideInInspector]
    public bool passwordVisible;

    public void ChageVisibilityPassword()
    {
        if (passwordVisible)
        {
            SetPasswordHide();
        }
        else
        {
            SetPasswordVisible();
        }
    }

    public void SetPasswordVisible()
    {
        SetEyeHide();
        field.contentType = InputField.ContentType.Standard;
        passwordVisible = true;
        // Redraws the already typed text with the new content type right away.
        field.ForceLabelUpdate();
    }

    public void SetPasswordHide()
    {
        SetEyeVisible();
        field.contentType = InputField.ContentType.Password;
        passwordVisible = false;
        field.ForceLabelUpdate();
    }

    public void SetEyeVisible()
    {
        imgEye.sprite = eyeVisible;
    }

    public void SetEyeHide()
    {
        imgEye.sprite = eyeHide;
    }
}
