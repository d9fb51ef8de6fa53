/*
 * Pairs a color name with its Unity Color value.
 */
using UnityEngine;

public class WelveLorColor
{
    public string name;
    public Color color;

    public WelveLorColor(string name,  Color color)
    {
        this.name = name;
        this.color = color;
    }
}
