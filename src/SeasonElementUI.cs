/*
 * Gives a UI image a random starting tilt on Z within the min/max range. A coroutine then spins it
 * slowly without end, adding rotationSpeed degrees per second each frame. The X and Y angles stay
 * fixed at the values read when the tilt was set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeasonElementUI : MonoBehaviour
{
    /// <summary>
    /// Bounds in degrees for the random starting Z angle.
    /// </summary>
    public float minRotation = -50f;   // Remplazar por el valor de grados de rotación
    public float maxRotation = 50f;    // Remplazar por el valor de grados de rotación
    private float rotationSpeed = 10f; // Velocidad de rotación constante

    private Image imageToRotate;
    private Sprite spriteImg;
    private Vector3 initialRotation;

    private void Start()
    {
        imageToRotate = GetComponent<Image>();
        spriteImg = imageToRotate.sprite;

        SetRandomRotation();
    }

    public void SetRandomRotation()
    {
        Vector3 newRotation = imageToRotate.rectTransform.eulerAngles;
        float randomZRotation = Random.Range(minRotation, maxRotation);
        newRotation.z = randomZRotation;

        imageToRotate.rectTransform.eulerAngles = newRotation;
        // Stored after assignment, so X and Y are the values Unity reports back.
        initialRotation = imageToRotate.rectTransform.eulerAngles;

        // Each call starts one more coroutine; two running at once add 20 degrees per second in
        // total.
        StartCoroutine(ContinuousRotation());
    }

    private IEnumerator ContinuousRotation()
    {
        while (true)
        {
            float currentZRotation = imageToRotate.rectTransform.eulerAngles.z;
            // At 60 fps, for example, 10 × 1/60 ≈ 0.17 degrees per frame.
            float newZRotation = currentZRotation + (rotationSpeed * Time.deltaTime);

            imageToRotate.rectTransform.eulerAngles = new Vector3(initialRotation.x, initialRotation.y, newZRotation);

            yield return null;
        }
    }

    public void SetSprite(Sprite sp)
    {
        spriteImg = sp;
        GetComponent<Image>().sprite = sp;
    }
}
