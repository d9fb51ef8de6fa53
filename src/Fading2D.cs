/*
 * Fades a SpriteRenderer's alpha over time with coroutines that run on the one shared instance set
 * in Awake. A Fading2D must therefore have woken before anyone calls FadeIn or FadeOut. Each
 * coroutine changes alpha by its rate every frame until alpha passes 1 or 0. AlphaZero clears
 * alpha immediately, so a following fade-in starts from zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Fading2D : MonoBehaviour {
    public static Fading2D instance;

    void Awake() {
        instance = this;
    }

    public void FadeIn(SpriteRenderer spriteRenderer, float milliseconds) {
        // The coroutine runs on the shared instance, not on the receiver, so stopping that
        // instance stops every running fade.
        instance.StartCoroutine(instance.FadeInCoroutine(spriteRenderer, milliseconds));
    }

    public void FadeOut(SpriteRenderer spriteRenderer, float milliseconds) {
        instance.StartCoroutine(instance.FadeOutCoroutine(spriteRenderer, milliseconds));
    }
    protected IEnumerator FadeInCoroutine(SpriteRenderer spriteRenderer, float milliseconds) {
        Color color = spriteRenderer.color;

        // This is a rate in alpha per second: 1000 ms gives 1, 500 ms gives 2.
        // Zero milliseconds divides to infinity and completes in one frame.
        float alphaPerSecond = 1000/milliseconds;

        while (color.a < 1) {
            color.a += Time.deltaTime*alphaPerSecond;
            spriteRenderer.color = color;
            yield return null;
        }
    }

    protected IEnumerator FadeOutCoroutine(SpriteRenderer spriteRenderer, float milliseconds) {
        Color color = spriteRenderer.color;

        float alphaPerSecond = 1000/milliseconds;

        while (color.a > 0) {
            color.a -= Time.deltaTime*alphaPerSecond;
            spriteRenderer.color = color;
            yield return null;
        }
    }
    
    void OnDestroy() {
        // Stops fades still running on the shared instance when the object is destroyed or the
        // application quits.
        instance.StopAllCoroutines ();
    }

    void OnApplicationQuit() {
        instance.StopAllCoroutines ();
    }

    public static void AlphaZero(SpriteRenderer spriteRenderer) {
        Color color = spriteRenderer.color;
        color.a = 0;
        spriteRenderer.color = color;        
    }
}
