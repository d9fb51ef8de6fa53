using UnityEngine;

/// <summary>One downloadable activity bundle; its name is the bundle's (the activity's slug).</summary>
public class BundleObject : ScriptableObject
{
}
