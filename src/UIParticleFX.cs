/*
 * A UI particle that, once Move is called, drifts along its own right axis every frame at the
 * given speed in world units per second; Reset restores its default color and puts it back at its
 * local origin.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParticleFX : MonoBehaviour {

    public RectTransform rect;

    private bool moving;
    private float moveSpeed;

    private Image m_image;
    public Color32 defaultColor;

	// Use this for initialization
	void Awake () {
        rect = GetComponent<RectTransform>();
        m_image = GetComponent<Image>();
	}

    public void Move(float speed) {
        moving = true;
        moveSpeed = speed;
    }

    public void Update()
    {
        if (moving) {
            transform.position = transform.position + transform.right * Time.deltaTime * moveSpeed;
        }
    }

    public void Reset() {
        m_image.color = defaultColor;
        transform.localPosition = Vector3.zero;
    }

}
