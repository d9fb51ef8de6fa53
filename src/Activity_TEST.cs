/*
 * Manual test harness for shared activity UI. On start it sets the progress bar to need 5
 * successes and prepares the congratulation companion. OnGUI draws four buttons that step the bar,
 * reset it, play the next congratulation, and place a Resources prefab in front of the camera
 * loader.
 */
using UnityEngine;

public class Activity_TEST : MonoBehaviour
{
    public CameraObject3DLoader camLoader;
    // Use this for initialization
    void Start()
    {
        ActivityManager.instance.bar.SetInfo(5);
        ActivityManager.instance.PrepareCongratsCompanion();
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {
        // GUI.Button returns true only in the frame a click happens, so each press triggers its
        // action once.
        if (GUI.Button(new Rect(50, 10, 150, 50), "Increase"))
        {
            ActivityManager.instance.bar.Increase();
        }

        if (GUI.Button(new Rect(50, 60, 150, 50), "Reset"))
        {
            ActivityManager.instance.bar.Reset();
        }

        if (GUI.Button(new Rect(50, 110, 150, 50), "PlayCongrat"))
        {
            ActivityManager.instance.NextCongrat();
            ActivityManager.instance.audioCompanion.Play();
        }

        if (GUI.Button(new Rect(50, 160, 150, 50), "Put Object Cam"))
        {
            putObjectInCam();
        }
    }

    void putObjectInCam()
    {
        // Loads the prefab by a fixed Resources path, instantiates it, and hands the new instance
        // to the camera loader, which reparents it.
        GameObject obj = Instantiate((GameObject)Resources.Load("AssetBundle/Numbers/Models/Prefabs/" + "dancing_number_0"));
        camLoader.PutObjectInCamera(obj);
    }
}
