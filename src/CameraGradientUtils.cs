/*
 * Fades the first and last colour keys of the GradientSkyCamera gradient towards those of a target
 * gradient over duration, and each call stops the running fade; SetCameraGradient swaps the
 * gradient at once. Inner colour keys and alpha keys keep their values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Talteto;

[RequireComponent(typeof(GradientSkyCamera))]
public class CameraGradientUtils : MonoBehaviour
{
    GradientSkyCamera gradientSkyCamera;
    IEnumerator gradientUpdate;

    void Awake() {
        gradientSkyCamera = GetComponent<GradientSkyCamera>(); 
    }

    public void UpdateGradient(Gradient gradient, float duration) {
         if (gradientUpdate != null) StopCoroutine(gradientUpdate);
         gradientUpdate = BackgroundGradientTransition(gradient, duration);
         StartCoroutine(gradientUpdate);
    }

    IEnumerator BackgroundGradientTransition(Gradient toGradient, float duration) {
        float interpolator = 0;

        // Only the target's first and last colour keys are used.
        Color toGradientColor1 = toGradient.colorKeys[0].color;
        Color toGradientColor2 = toGradient.colorKeys[toGradient.colorKeys.Length - 1].color;

        Gradient skyGradient = gradientSkyCamera.gradient;
        GradientColorKey[] colorKeys = skyGradient.colorKeys;

        GradientColorKey gradientColorKeyFirst = colorKeys[0];
        GradientColorKey gradientColorKeyLast = colorKeys[colorKeys.Length - 1];
        
		while (interpolator < 1) {
            interpolator += Time.deltaTime / duration;
        	
            // Each step lerps from the current colour with a rising factor, so colours move faster
            // than linearly and land exactly on the target once interpolator reaches 1, since
            // Color.Lerp clamps it.
            gradientColorKeyFirst.color = Color.Lerp(gradientColorKeyFirst.color, toGradientColor1, interpolator);
            gradientColorKeyLast.color = Color.Lerp(gradientColorKeyLast.color, toGradientColor2, interpolator);

            colorKeys[0] = gradientColorKeyFirst;
            colorKeys[colorKeys.Length-1] = gradientColorKeyLast;

            // The edited array is written back to the gradient and the gradient to the camera
            // every frame so each step shows.
            skyGradient.colorKeys = colorKeys;
            gradientSkyCamera.gradient = skyGradient;

            yield return null;
		}
    }

    public void SetCameraGradient(Gradient gradient) {
         gradientSkyCamera.gradient = gradient;
    }
}
