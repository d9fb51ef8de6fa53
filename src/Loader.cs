using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Loader scene, which every scene change passes through: it goes on to the Synchronization step when an
/// activity needs its bundles, else to ViewManager.newScene.
/// </summary>
public class Loader : MonoBehaviour
{
    void Start()
    {
        SceneManager.LoadScene(ViewManager.instance.needSynch ? ViewManager.SCENE.Synchronization.ToString() : ViewManager.instance.newScene);
    }
}
