/*
 * Sets the flag renderer's material in Start to the one that matches the current world key from
 * DataManager.
 */
using UnityEngine;

public class TileFlag : MonoBehaviour
{
    // Material flags
    public Material flagLIN;
    public Material flagMAT;
    public Material flagKIN;
    public Material flagMUS;
    public Material flagNAT;
    public Material flagVIS;
    public Material flagINTER;
    public Material flagINTRA;

    // Renderer
    public Renderer flag;

    public void Start()
    {        
        SetFlagWorld();
    }

    private void SetFlagWorld()
    {
        Material flagByWorld = null;

        // Any key other than the eight listed leaves flagByWorld null, and that null is still
        // assigned to the renderer.
        switch (DataManager.instance.keyWorld)
        {
            case "LIN":
                flagByWorld = flagLIN;
                break;
            case "MAT":
                flagByWorld = flagMAT;
                break;
            case "KIN":
                flagByWorld = flagKIN;
                break;
            case "MUS":
                flagByWorld = flagMUS;
                break;
            case "NAT":
                flagByWorld = flagNAT;
                break;
            case "VIS":
                flagByWorld = flagVIS;
                break;
            case "INTER":
                flagByWorld = flagINTER;
                break;
            case "INTRA":
                flagByWorld = flagINTRA;
                break;
        }

        flag.material = flagByWorld;
    }
}
