/*
 * Serializable data: a progress-button star's container and star images, and a record pairing an
 * id with flags.
 */
using UnityEngine;
using UnityEngine.UI;

//STAR FOR PROGRESS BUTTONS

[System.Serializable]
public class ProgressBarStar
{
    public Image starContainer;
    public Image starImg;
}

// STARS MODEL

[System.Serializable]
public class StarsAcquired
{
    public string id;
    public bool[] stars;

    public StarsAcquired(string id, bool[] stars)
    {
        this.id = id;
        this.stars = stars;
    }
}
