/*
 * Connects a DynamicAudio's clap and whistle callbacks to this object. A clap moves it by locVel
 * and a whistle rotates it rotVel degrees about its Z axis. ToggleInput flips whether the detector
 * is listening.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestAudioDynamic : MonoBehaviour
{
    public DynamicAudio dynamic;

    public bool detectClap = true;
    public bool detectWhistle = true;
    public Vector3 locVel = new Vector3(0, 4, 0);
    public float rotVel = 5;

    public void ToggleInput()
    {
        dynamic.listening = !dynamic.listening;
    }

    void Start()
    {
        // The flags are read only here, so changing them after Start does not add or remove a
        // callback.
        if (detectClap)
            dynamic.onClap = () =>
            {
                Debug.Log("clap detected!");
                transform.localPosition += locVel;
            };
        if (detectWhistle)
            dynamic.onWhistle = () =>
            {
                Debug.Log("whistle detected!");
                transform.Rotate(0, 0, rotVel);
            };
    }

    void Update()
    {
    }
}
