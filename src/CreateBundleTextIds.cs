using System.IO;
using UnityEngine;

public class CreateBundleTextIds : MonoBehaviour
{

    public string directoryPath; // path to your assets
    public string filename = "bundleids_to_array_index";
    public string bundleName;

    // Use this for initialization
    void Start()
    {

        // Create truncates any existing file, so each run starts from an empty
        // listing. It writes one bundle entry per audio clip found under directoryPath.
        using (StreamWriter sw = new StreamWriter(File.Open(Application.dataPath + "/" + filename, FileMode.Create, FileAccess.ReadWrite)))
        {
            AudioClip[] clipsAudios = Resources.LoadAll<AudioClip>(directoryPath);
            foreach (AudioClip c in clipsAudios)
            {
                sw.WriteLine("  - version: 0");
                sw.WriteLine("    bundle: " + bundleName + "/" + c.name);
                sw.WriteLine("    variant: ");

            }
        }
    }
}
