using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Debug button that logs each MonoBehaviour type name in the scene once.
/// </summary>
public class PrintAllComponents : MonoBehaviour
{


	// Use this for initialization
	void Start () {
		
	}


    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 70, 50, 30), "Comp Prt"))
        {
            Dictionary<string,bool> dic = new Dictionary<string, bool>();
            MonoBehaviour[] activeLoggers =
            UnityEngine.Object.FindObjectsOfType<MonoBehaviour>();

            // Iterate over all MonoBehaviour components of unique types
            // printing the name of each type.
            foreach (MonoBehaviour m in activeLoggers)
            {
                string s = m.GetType().Name;
                // The dictionary only de-duplicates type names.
                if (!dic.ContainsKey(s))
                {
                    dic.Add(s, true);
                    Debug.Log("comp: " + s);
                }
            }

        }
    }

    // Update is called once per frame
    void Update () {
		
	}
}
