using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Synchronization scene: gets the bundle of ActivityManager.activityToPlay (the story's for "Story")
/// through ABManager, then opens the activity's scene.
/// </summary>
public class Synchronization : MonoBehaviour
{
    IEnumerator Start()
    {
        if (ActivityManager.activitiesToPlay == null)
        {
            BundleObject bundle = ScriptableObject.CreateInstance<BundleObject>();
            bundle.name = ActivityManager.activityToPlay == "Story" ? Story.idStory : ActivityManager.activityToPlay;
            ActivityManager.activitiesToPlay = new BundleObject[] { bundle };
        }
        if (ABManager.GetInstance() == null)
            new GameObject("ABManager", typeof(ABManager));

        while (ABManager.GetInstance() != null && ABManager.GetInstance().currentBundleIteration < ActivityManager.activitiesToPlay.Length)
            yield return null;

        ActivityManager.activitiesToPlay = null;
        SceneManager.LoadScene(ActivityManager.activityToPlay);
    }
}
