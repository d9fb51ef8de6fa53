using UnityEngine;

/// <summary>The saved form of an AvatarProfile: its accessories' ids and its body colour as #RRGGBB.</summary>
[System.Serializable]
public class AvatarProfileJSON
{
    public string[] accesoriesIds;
    public string bodyColor;

    public AvatarProfileJSON()
    {
    }

    public AvatarProfileJSON(AvatarProfile p)
    {
        accesoriesIds = p.avatarAccessories.getAccessoriesIds();
        bodyColor = "#" + ColorUtility.ToHtmlStringRGB(p.bodyColor);
    }
}
