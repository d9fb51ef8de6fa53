/*
 * Shows the device's back camera feed on a RawImage once camera permission is granted, and each
 * frame keeps its aspect ratio, mirroring and rotation in step. When no back camera exists, it
 * fades the image tint through colors instead. StopCam ends the feed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PleIQCameraDevice : MonoBehaviour
{
    public static PleIQCameraDevice instance;
    bool camAvailable;
    WebCamTexture backCam;
    Texture defaultBackground;
    public RawImage background;
    public AspectRatioFitter fit;

    Color a = Color.white;
    Color b = Color.white;
    float t = 0;
    bool rainbow;

    private void Awake()
    {
        instance = this;
    }

    IEnumerator Start()
    {
        // Polls Permissions.RequestCamera every frame until it returns true.
        yield return new WaitUntil(()=> { return Permissions.RequestCamera(); });
        defaultBackground = background.texture;
        WebCamDevice[] devices = WebCamTexture.devices;

        if (devices.Length == 0)
        {
            Debug.Log(">>>CAMERA NO DEVICES ");
            camAvailable = false;
            yield return null;
        }

        // Each non-front-facing device replaces the previous one, so the last one listed is used.
        for (int c = 0; c < devices.Length; c++)
        {
            Debug.Log(">>> CAMERA DEVICE: " + devices[c].name + " / FRONT: "+devices[c].isFrontFacing);
            if (!devices[c].isFrontFacing)
            {
                Debug.Log(">>> HAVE CAMERA: " + devices[c].name);
                backCam = new WebCamTexture(devices[c].name, Screen.width, Screen.height);
            }
        }

        if (backCam == null)
        {
            Debug.Log(">>> NOT CAMERA DETECTED <<<");
            rainbow = true;
            yield return null;
        }
        else
        {
            // Waits one second before playback starts.
            yield return new WaitForSeconds(1f);

            backCam.Play();
            background.texture = backCam;
            camAvailable = true;
        }
    }

    private void Update()
    {
        if(rainbow)
        {
            if(t < 1)
            {
                background.color = Color.Lerp(a, b, t);
                // t rises by 0.1 per second, so each fade takes about 10 seconds before a new
                // target color is drawn.
                t += Time.deltaTime * .1f;
            }
            else
            {
                t = 0;
                a = b;
                b = ViewManager.instance.GetColor(true, true);
            }
        }

        if (!camAvailable)
            return;

        // For example, a 1280×720 feed gives a ratio of 1.78.
        float ratio = (float)backCam.width / (float)backCam.height;
        fit.aspectRatio = ratio;

        float scaleY = backCam.videoVerticallyMirrored ? -1f : 1f;
        background.rectTransform.localScale = new Vector3(1f, scaleY, 1f);

        // Takes the negative of the reported rotation to counter-rotate the image upright.
        int orient = -backCam.videoRotationAngle;
        background.rectTransform.localEulerAngles = new Vector3(0, 0, orient);
    }

    public void StopCam()
    {
        camAvailable = false;
        // Nothing to stop if no back camera was found, because backCam is then null.
        if (backCam != null)
            backCam.Stop();
    }
}
