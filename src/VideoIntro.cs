/*
 * Plays the opening video and, for users who are not logged in, a features video with timed
 * captions, then hands over to MainApp.Go. Start waits 0.1 s, loads the opening clip, and sets up
 * the hidden skip button and caption text. PlayVideo prepares and plays the clip and calls
 * Continue when playback stops. featuresVideoPlayed makes the first call start the features video
 * and the second call end the sequence. A logged-in user goes to Go as soon as the opening video
 * ends, and the static lastVideoId lets MainApp tell which video was loaded last.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Video;
using UnityEngine.UI;

public class VideoIntro : MonoBehaviour
{

    [Header("Video Intro")]
    public VideoPlayer videoPlayer;
    public RawImage rawImage;
    public RectTransform rectVideo;

    MainApp mainApp;


    public static string lastVideoId;

    [Header("Video Features")]
    public Button skipVideoButton;
    public Text textFeatureInfo;
    bool featuresVideoPlayed;

    #region INIT

    void Awake()
    {
        mainApp = GetComponent<MainApp>();
    }

    IEnumerator Start()
    {
        // Check Firebase
        DataManager.instance.AWAnalytics.CheckAndFixDependeciesFirebase();

        yield return new WaitForSeconds(0.1f);

        LoadVideo("abcworld_opening");
        FeaturesPrepare();
    }

    void LoadVideo(string videoId = "abcworld_opening")
    {
        lastVideoId = videoId;

        // Get RESOLUTION DEVICE
        ViewManager.instance.ReviewSizeDevice();

        // The video rect keeps the screen height and derives its width from the device's aspect:
        // 16:9 on desktop (1080 gives 1920), 3:4 on tablet (1024 gives 768) and 9:16 on phones
        // (1920 gives 1080).
        float rH = DataManager.instance.height;

        if (ViewManager.instance.IsDesktop())
        {
            float rW = (rH / 9) * 16;

            // On desktop, only the opening clip has a landscape file; other videos use the tablet
            // clip inside the 16:9 rect.
            rectVideo.sizeDelta = new Vector2(rW, rH);

            // Load videoId
            if (videoId.Equals("abcworld_opening"))
                videoPlayer.clip = Resources.Load<VideoClip>("Videos Intro/" + videoId + "_landscape_01");
            else
                videoPlayer.clip = Resources.Load<VideoClip>("Videos Intro/" + videoId + "_tablet_01");
        }
        else if (ViewManager.instance.IsTablet())
        {
            float rW = (rH / 4) * 3;

            rectVideo.sizeDelta = new Vector2(rW, rH);

            // Load videoId
            videoPlayer.clip = Resources.Load<VideoClip>("Videos Intro/" + videoId + "_tablet_01");
        }
        else
        {
            float rW = (rH / 16) * 9;

            rectVideo.sizeDelta = new Vector2(rW, rH);

            // Load videoId
            videoPlayer.clip = Resources.Load<VideoClip>("Videos Intro/" + videoId + "_smartphone_01");
        }


        // Features Video
        PlayerPrefs.SetInt("DH_FIRST_OPEN", 1);
        // These first-open writes run on every LoadVideo call, so they also run when the features
        // video loads.
        DataManager.instance.DHEvent("dh_first_open");

        // One-time analytics flag, set the first time the features video is loaded.
        if (videoId == "abcworld_features" && PlayerPrefs.GetInt("DH_VIDEO_DISPLAYED", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_VIDEO_DISPLAYED", 1);
            DataManager.instance.DHEvent("dh_video_displayed_v2");
        }

        DoPlayVideo();
    }

    void DoPlayVideo()
    {
        StartCoroutine(PlayVideo());
    }

    IEnumerator PlayVideo()
    {
        // We start the preparation and wait until it's over to play
        videoPlayer.Prepare();

        // Polls once per frame. The texture is assigned only after preparation finishes, and
        // Continue runs once isPlaying turns false.
        while (!videoPlayer.isPrepared)
            yield return null;

        rawImage.texture = videoPlayer.texture;

        videoPlayer.Play();

        // When it has finished... We carry on.
        while (videoPlayer.isPlaying)
            yield return null;

        // ...and this line of code is executed once it has finished.
        Continue();
    }

    #endregion

    #region FEATURES

    [System.Serializable]
    public class FeaturedText
    {
        /// <summary>
        /// info is a UI text key looked up through GetTextUI; duration is how many seconds that
        /// caption stays on screen.
        /// </summary>
        public string info;
        public float duration;

        public FeaturedText(string _info, float _duration)
        {
            info = _info;
            duration = _duration;
        }
    }

    /// <summary>
    /// Captions start 0.3 s in and run 4+4+5+4+5+4+3 = 29 s in total, after which the text is
    /// cleared.
    /// </summary>
    FeaturedText[] featuresList = new FeaturedText[]
    {
        new FeaturedText("ui_features_1", 4),
        new FeaturedText("ui_features_2", 4),
        new FeaturedText("ui_features_3", 5),
        new FeaturedText("ui_features_4", 4),
        new FeaturedText("ui_features_5", 5),
        new FeaturedText("ui_features_6", 4),
        new FeaturedText("ui_features_7", 3),
    };

    public void Continue()
    {
        PlayFeaturesVideo();
    }

    public void PlayFeaturesVideo()
    {
        if (DataManager.instance.UserLogged())
        {
            // Stops PlayVideo and the caption coroutine before handing over, so Go runs once.
            StopAllCoroutines();

            textFeatureInfo.gameObject.SetActive(false);
            skipVideoButton.gameObject.SetActive(false);
            mainApp.Go();
            return;
        }

        if (!featuresVideoPlayed)
        {
            // Skip Button
            skipVideoButton.gameObject.SetActive(true);

            // Text Info
            textFeatureInfo.gameObject.SetActive(true);

            featuresVideoPlayed = true;

            // Video Features
            LoadVideo("abcworld_features");

            // Text Features
            StartCoroutine(ShowTextFeaturesVideo());
        }
        else
        {
            StopVideoFromSkipButton();
        }
    }

    public void StopVideoFromSkipButton()
    {
        videoPlayer.Stop();

        // Must run in the same frame as videoPlayer.Stop. Otherwise PlayVideo would see playback
        // stopped and call Continue, which would reach Go a second time.
        StopAllCoroutines();

        textFeatureInfo.gameObject.SetActive(false);
        skipVideoButton.gameObject.SetActive(false);
        
        mainApp.Go();
    }

    public void TouchSkip()
    {
        // Counts a skip once, and only for the features video.
        if (lastVideoId == "abcworld_features" && PlayerPrefs.GetInt("DH_VIDEO_SKIP", 0) == 0)
        {
            PlayerPrefs.SetInt("DH_VIDEO_SKIP", 1);
            DataManager.instance.DHEvent("dh_video_skip_v2");
        }

        StopVideoFromSkipButton();
    }

    void FeaturesPrepare()
    {
        // FeaturesPrepare runs once from Start, so the listener is added once.
        skipVideoButton.onClick.AddListener(TouchSkip);
        skipVideoButton.gameObject.SetActive(false);

        textFeatureInfo.gameObject.SetActive(false);

        // SIZE PROPORTION
        float wProp = DataManager.instance.width / 20f;
        
        // Sizes scale from a twentieth of the screen width. Width 1080 gives 54, so a 216 by 108
        // button, a button font of 54 and a caption font of 59.
        skipVideoButton.GetComponent<RectTransform>().sizeDelta = new Vector2(wProp * 4, wProp * 2);
        skipVideoButton.transform.GetChild(0).GetComponent<Text>().fontSize = Mathf.RoundToInt(wProp);
        textFeatureInfo.fontSize = Mathf.RoundToInt(wProp * 1.1f);
        textFeatureInfo.text = "";

        skipVideoButton.GetComponent<UniformModifier>().Radius = wProp;
    }

    IEnumerator ShowTextFeaturesVideo()
    {
        yield return new WaitForSeconds(0.3f);

        foreach(FeaturedText ft in featuresList)
        {
            textFeatureInfo.text = DataManager.instance.GetTextUI(ft.info);
            yield return new WaitForSeconds(ft.duration);
        }

        textFeatureInfo.text = "";
    }

    #endregion

}
