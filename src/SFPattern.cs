/*
 * Serializable holder for a fill base name, a card name and colours.
 */
using UnityEngine;

[System.Serializable]
public class SFPattern  
{
    public string fill_base;
    
    public string card;
    
    public Color[] colors;
}
