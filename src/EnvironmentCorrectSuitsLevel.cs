/*
 * Serializable data holding a level's environments and, per item, a scene parent name with
 * Resources and bundle sources.
 */
using UnityEngine;

[System.Serializable]
public class EnvironmentCorrectSuitsLevel
{
    public EnvironmentCorrectSuit[] environmentCorrectSuits;
}

[System.Serializable]
public class ResourceToSceneWithParent
{
    public string parentNameOnScene;

    public string resourcePath;

    public string assetBundleName;

    public string assetName;
}
