/*
 * Sets up an animal-choice activity on start: gets the sibling DynamicSelection, replaces the
 * static option-id list with fixed ids, then passes that list to
 * ActivityManager.DisorderOptionsID.
 */
using System.Collections.Generic;
using UnityEngine;

public class Activity_Animals : MonoBehaviour
{
    DynamicSelection dynamic;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
        dynamic = GetComponent<DynamicSelection>();

        // The list is static, so it overwrites whatever list any earlier activity stored.
        ActivityManager.optionsID = new List<string> 
        { 
            "jaguar", "dolphin", "elephant", "lizard", "turtle",
            "nnand", "unicorn", "yeti"
        };

        ActivityManager.instance.DisorderOptionsID(ActivityManager.optionsID);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
