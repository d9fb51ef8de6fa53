/*
 * Serializable holder for a single pattern string.
 */
using UnityEngine;

[System.Serializable]
public class SDPattern 
{
    public string pattern;
}
