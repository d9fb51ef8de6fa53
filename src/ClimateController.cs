/*
 * Repaints the skybox, the world light, ambient intensity, post-processing and the optional stars
 * and fireflies from one of four climate presets, chosen by an hour of the day. Init is reached
 * here only through Refresh. It finds the main camera's post-process layer and the sky objects,
 * takes the clock hour outside debug mode and applies the climate once. SetTimeOfTheDay repaints
 * and raises timeOfTheDayChanged only when the period changes. Repeated SetClimate calls from
 * Update, ForceTime, SetNight or SetDay therefore do nothing while the period stays the same.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;

[System.Serializable]
public class Climate {
  public Color skyTint;
  public Color groundTint;
  public float atmosphereThickness;
  public float exposure;
  public Color worldLightColor;
  public float worldLightIntensity;
  public float ambientLightIntensity;
  public bool postProcessingBehaviour;
  public bool showStarsOnSky;
  public bool showFireflies;
}


public class ClimateController : MonoBehaviour {
  private float PROJECT_LIGHT_INTENSITY = 1f;

  public static string[] VALID_SCENES = new string[] {
    "World",
    "WorldAR",
    "PetView",
    "PetViewVR"
  };

  public Light worldLight;
  public Material worldSkyboxMat;
  [Range(0, 23)] public int hour;

  public bool debug;

  [HideInInspector] public GameObject starsOnSky;
  [HideInInspector] public GameObject fireflies;

  private bool nightMode;

  /*
		CLIMATE MODES
	*/
  public Climate sunrise;
  public Climate noon;
  public Climate sunset;
  public Climate night;

  private PostProcessLayer postProcessingBehaviour;
  public TimeOfTheDay timeOfTheDay;
  public UnityEvent timeOfTheDayChanged;

  bool initialized = false;

  void Awake() {
    // Saves the scene's starting ambient intensity so that SetInitialRenderSettings can restore it
    // after climates overwrite it.
    PROJECT_LIGHT_INTENSITY = RenderSettings.ambientIntensity;
  }

  private void Init() {
    postProcessingBehaviour = Camera.main.GetComponent<PostProcessLayer>();

    GameObject starsOnSky = GameObject.Find("StarsOnSky");
    if (starsOnSky != null) this.starsOnSky = starsOnSky;

    GameObject fireflies = GameObject.Find("Fireflies");
    if (fireflies != null) this.fireflies = fireflies;

    // Resetting to NONE makes the next SetTimeOfTheDay see a new period, so it repaints even when
    // the hour has not changed.
    timeOfTheDay = TimeOfTheDay.NONE;

    // Outside debug the hour is read from the clock once and the component is disabled, so Update
    // stops polling. In debug, Update keeps applying the Inspector hour.
    if (!debug) {
      hour = System.DateTime.Now.Hour;
      enabled = false;
    }

    initialized = true;

    SetClimate();
  }

  public void Refresh() {
    Init();
  }

  void Update() {
    if (initialized) {
      // Climate is applied only while the active scene's name is in VALID_SCENES.
      if (System.Array.Exists(VALID_SCENES, (string s) => s == SceneManager.GetActiveScene().name)) {
        SetClimate();
      }
    }
  }

  /// <summary>
  /// Maps the hour to a period: 7–11 is morning and 12–17 is afternoon (both use the noon preset),
  /// 18–19 is sunset, 20–23 and 0–4 are night, and 5–6 is sunrise. For example, hour 19 picks
  /// sunset. An hour outside 0–23, such as one passed to ForceTime, matches nothing and leaves the
  /// climate unchanged.
  /// </summary>
  private void SetClimate() {
    if (hour >= 7 && hour < 12) {
      SetTimeOfTheDay(TimeOfTheDay.MORNING, noon);
    } else if (hour >= 12 && hour < 18) {
      SetTimeOfTheDay(TimeOfTheDay.AFTERNOON, noon);
    } else if (hour >= 18 && hour < 20) {
      SetTimeOfTheDay(TimeOfTheDay.SUNSET, sunset);
    } else if ((hour >= 20 && hour <= 23) || (hour >= 0 && hour < 5)) {
      nightMode = true;
      SetTimeOfTheDay(TimeOfTheDay.NIGHT, night);
    } else if (hour >= 5 && hour < 7) {
      SetTimeOfTheDay(TimeOfTheDay.SUNRISE, sunrise);
    }
  }

  public void ForceTime(int forcedHour) {
    hour = forcedHour;
    SetClimate();
  }

  public void SetNight() {
    hour = 0;
    SetClimate();
  }

  public void SetDay() {
    hour = 12;
    SetClimate();
  }

  void SetTimeOfTheDay(TimeOfTheDay tod, Climate climate) {
    // Enum comparison on the stored period keeps repaints and event invocations to one per change.
    if (!timeOfTheDay.Equals(tod)) {
      UpdateSkybox(climate);

      timeOfTheDay = tod;

      timeOfTheDayChanged.Invoke();
    }
  }

  /*
		Method to allow systems to talk 
		to ClimateController class.
	*/
  public bool IsNight() {
    // Uses the same night hours as SetClimate but reads the raw hour, not the stored period.
    return (hour >= 20 && hour <= 23) || (hour >= 0 && hour < 5);
  }

  void UpdateSkybox(Climate climate) {
    worldSkyboxMat.SetColor("_SkyTint", climate.skyTint);
    worldSkyboxMat.SetColor("_GroundColor", climate.groundTint);
    worldSkyboxMat.SetFloat("_AtmosphereThickness", climate.atmosphereThickness);
    worldSkyboxMat.SetFloat("_Exposure", climate.exposure);

    if (worldLight != null) {
      worldLight.color = climate.worldLightColor;
      worldLight.intensity = climate.worldLightIntensity;
    }

    if (postProcessingBehaviour != null) {
      postProcessingBehaviour.enabled = climate.postProcessingBehaviour;
    }

    if (starsOnSky != null) {
      starsOnSky.SetActive(climate.showStarsOnSky);
    }

    if (fireflies != null) {
      fireflies.SetActive(climate.showFireflies);
    }

    // This overwrites the project value saved in Awake until SetInitialRenderSettings puts it
    // back.
    RenderSettings.ambientIntensity = climate.ambientLightIntensity;
  }

  private void OnDestroy() {
  }

  public void SetInitialRenderSettings() {
    RenderSettings.ambientIntensity = PROJECT_LIGHT_INTENSITY;
  }
}
