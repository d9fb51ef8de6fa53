using UnityEngine;

/*
 * Spawns randomly flying aircrafts.
 * There are airplane, zeppelin and hot air balloon. Each one has a different speed,
 * which can be configured on prefab.
 * The available prefabs are configured in array next below. The array is filled at Start.
 */
public class AircraftOnSky : MonoBehaviour
{
    /// <summary>
    /// Index order is shared by the prefab, scale, speed and rotation-fix arrays: 0 airplane, 1
    /// zeppelin, 2 hot air balloon.
    /// </summary>
    GameObject[] aircraftPrefabs = new GameObject[3];
    //How much each aircraft object should be scaled.
    public float airplaneScale = 14;
    public float zeppelinScale = 40;
    public float hotAirBalloonScale = 3;

    //Helper for aircraft positioning. Stablish which distance aircrafts should be from center, in x, y and z axis.
    public float skyRadius = 10;

    [Header("World")]
    //Container for aircraft objects in scene
    public Transform world;

    //Improve aircraft speed
    [Header("Speed")]
    public float airplaneSpeed = 4;
    public float zeppelinSpeed = 2;
    public float hotAirBalloonSpeed = 1;

    /// <summary>
    /// Filled in LoadResources from the public fields, so inspector changes after Start are not
    /// picked up.
    /// </summary>
    float[] aircraftSpeedAll = new float[3];
    float[] aircraftScaleAll = new float[3];

    //Some prefabs need an initial correction on rotation
    Vector3[] aircraftRotationsFix = new Vector3[] {
        new Vector3(0, 180, 0),
        new Vector3(0, 14.756f, 0),
        Vector3.zero
    };

    //Y position of all objects
    public float skyPosition;

    //Current active aircraft
    GameObject aircraft;
    Transform aircraftTransform;

    Vector3 aircraftInitialPosition;
    Vector3 aircraftEndPosition;
    Vector3 aircraftDirection;
    Quaternion aircraftLookDirection;

    //Current aircraft type
    int aircraftType;

    //Speed of current aircraft
    float currentSpeed;

    //Debug objects
    public Transform debugInitialPos;
    public Transform debugEndPos;

    void Start()
    {
        LoadResources();
        CreateNewAircraft();
    }

    //Load referneces to prefabs
    void LoadResources()
    {
        // Prefabs come from the asset bundle manager when it exists; otherwise they are loaded
        // from Resources.
        ABManager abm = ABManager.GetInstance();
        if (abm != null)
        {
            aircraftPrefabs[0] = abm.GetAsset<GameObject>("prefabs/experiences/airplane", "airplane");
            aircraftPrefabs[1] = abm.GetAsset<GameObject>("prefabs/experiences/zeppelin", "zeppelin");
            aircraftPrefabs[2] = abm.GetAsset<GameObject>("prefabs/aircraft/hot_air_balloon", "hot_air_balloon");
        }
        else
        {
            //For test when AssetBudle was been prepared
            aircraftPrefabs[0] = Resources.Load<GameObject>("AssetBundle/Experiences/Models/airplane/Models/airplane");
            aircraftPrefabs[1] = Resources.Load<GameObject>("AssetBundle/Experiences/Models/zeppelin/Models/zeppelin");
            aircraftPrefabs[2] = Resources.Load<GameObject>("AssetBundle/Aircrafts/hot_air_balloon");
        }

        aircraftScaleAll[0] = airplaneScale;
        aircraftScaleAll[1] = zeppelinScale;
        aircraftScaleAll[2] = hotAirBalloonScale;

        aircraftSpeedAll[0] = airplaneSpeed;
        aircraftSpeedAll[1] = zeppelinSpeed;
        aircraftSpeedAll[2] = hotAirBalloonSpeed;
    }

    void Update()
    {
        //When close to end position, continue with a new aircraft
        if(Vector3.Distance(aircraftTransform.position, aircraftEndPosition)< 1)
        {
            CreateNewAircraft();
        }

        // Moves along the container's local forward, which was pointed at the end position when it
        // was created.
        aircraftTransform.Translate( new Vector3 (0,0, Time.deltaTime * currentSpeed));

    }

    //Create new aircraft, position it to initial position and set its translation 
    void CreateNewAircraft()
    {
        if (aircraft != null)
        {
            Destroy(aircraft);
        }

        //Choose a random point on radius circle, which will be initial position of aircraft 
        float angleDegrees = Random.Range(0, 360);
        // Example: with skyRadius 10 and 90 degrees, the start is (10, skyPosition, 0) and the end
        // is (-10, skyPosition, 0).
        float xPos = skyRadius * Mathf.Sin(angleDegrees * Mathf.Deg2Rad);
        float zPos = skyRadius * Mathf.Cos( angleDegrees * Mathf.Deg2Rad); 

        aircraftInitialPosition = new Vector3(xPos, skyPosition , zPos);
        
        //End position is the other point of circle radius
        aircraftEndPosition = new Vector3(-aircraftInitialPosition.x, skyPosition, -aircraftInitialPosition.z);
        
        aircraftDirection = aircraftEndPosition - aircraftInitialPosition;
        // Flattened so the aircraft looks along the horizontal only; both points share skyPosition
        // anyway.
        aircraftDirection.y = 0;
        aircraftLookDirection = (Quaternion.LookRotation(aircraftDirection));


        //Select a random aircraft type 
        aircraftType = Random.Range(0, 3);
        //Create new object to work as a container, with initial position and rotation
        aircraft = new GameObject(aircraftPrefabs[aircraftType].name);
        aircraftTransform = aircraft.transform;
        aircraftTransform.position = aircraftInitialPosition;
        aircraftTransform.rotation = aircraftLookDirection;
        aircraftTransform.SetParent(world);

        //Create aircraft object, with a fix rotation if needed, and scale
        GameObject newAircraft = Instantiate<GameObject>(aircraftPrefabs[aircraftType],
            aircraftInitialPosition,
            aircraftLookDirection, 
            world);

        newAircraft.transform.localScale = Vector3.one * aircraftScaleAll[aircraftType];
        // Applied after scaling, in the model's local space, as a per-prefab correction on top of
        // the heading.
        newAircraft.transform.Rotate(aircraftRotationsFix[aircraftType]);

        //Attach this new aircraft object into its container
        newAircraft.transform.SetParent(aircraftTransform);


        //When aircraft has Audio, adjust it to 3d spacial
        SetAudioValues(newAircraft.GetComponentsInChildren<AudioSource>());

        //Set aircraft speed on its selected type
        currentSpeed = aircraftSpeedAll[aircraftType];
        
        //Update debug markers
        debugInitialPos.position = aircraftInitialPosition;
        debugEndPos.position = aircraftEndPosition;
    }

    //When aircraft has an audio source, adjust it to 3D spatial
    void SetAudioValues( AudioSource[] audioSources )
    {
        if (audioSources!=null)
        {
            for (int a = 0; a < audioSources.Length; a++)
            {
                AudioSource audioSource = audioSources[a];
                // Fully 3D sound, full volume from 5 units, attenuation ending at 100.
                audioSource.spatialBlend = 1;
                audioSource.minDistance = 5;
                audioSource.maxDistance = 100;
                audioSource.volume = 1;
            }
        }
    }
}
