/*
 * Drives a camera rig from an on-screen joystick and keeps it tethered to where it started. Each
 * frame the stick's vertical axis moves the rig along its flattened forward direction. When device
 * orientation isn't used, the horizontal axis turns the rig. Within 8 units of the spawn point it
 * moves freely; beyond that it is pulled back.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetCameraJoy : MonoBehaviour
{
    public UIPetView uiPetView;
    public RectTransform rectJoy;
    public Vector2 normalPos;
    public Vector2 bannerOpenPos;
    public OrientationMan orientationMan;
    public JoyStick joy;
    public Image joyIcon;

    private Transform cam;
    readonly float moveSpeed = 2;
    readonly float rotationSpeed = 50;
    private Vector3 spawnPosition;

    void Start()
    {
        // The rig moved here is the OrientationMan's transform. The icon shows two axes when
        // orientation support is on, because the stick then only moves the rig, and four axes when
        // it also rotates it.
        cam = orientationMan.transform;
        joyIcon.sprite = Resources.Load<Sprite>("UI/" + "icon_arrow_" +
            (orientationMan.orientationSupport ? "2axis" : "4axis"));
        spawnPosition = cam.position;
    }

    void Update()
    {
        var v = -joy.GetVector().z;
        var h = -joy.GetVector().x;
        if (orientationMan.orientationSupport == false)
        {
            cam.Rotate(
                0.0f,
                h * rotationSpeed * Time.deltaTime,
                0.0f);
        }

        var forward = cam.forward * v;
        // Dropping y keeps motion on the ground plane; the vector is not renormalised, so a
        // pitched camera moves a little slower.
        forward.y = 0;
        if (Vector3.Distance(spawnPosition, cam.position) < 8)
        {
            cam.Translate(forward * moveSpeed * Time.deltaTime, Space.World);
        }
        else
        {
            // Outside the radius the rig covers 1% of the remaining gap each frame. For example,
            // at 8.5 units away one frame moves it 0.085 toward spawn, until it is back under 8
            // and joystick movement works again.
            cam.position = Vector3.Lerp(
                cam.position,
                spawnPosition,
                0.01f);
        }
        rectJoy.anchoredPosition = uiPetView.showingBannerItemsOptions ? bannerOpenPos : normalPos;
    }
}
