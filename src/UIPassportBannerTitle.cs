/*
 * Header of a passport banner. SetIconIntelligence gets the sprite and the color for an
 * intelligence slug from ViewManager.instance and applies both to icon.
 */
using Firebase.Analytics;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class UIPassportBannerTitle : MonoBehaviour {

    [Header("ICON")]
    public Image icon;

    [Header("TITLE")]
    public Text name;
    

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

        
    public void SetIconIntelligence(string slug)
    {
        icon.sprite = ViewManager.instance.GetIconIntelligencesBySlug(slug);
        icon.color = ViewManager.instance.GetColorIntelligences(slug);
    }

}
