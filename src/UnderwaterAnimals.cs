/*
 * Fills an underwater scene with sharks, turtles, fish, dolphins, octopuses and crabs when it
 * starts. Start loads six prefabs, from ABManager bundles when its singleton exists and from
 * Resources otherwise, and only then spawns, since every spawner instantiates them. Each species
 * spawner sizes its public instance array from its count and places each copy through
 * GetAnimalPosition with a random yaw. It then adds RandomMovement and a linked RotateTowards,
 * with a movement box offset by basePosition. Crabs alone are held at a fixed height and drive a
 * walk-speed animation.
 */
using UnityEngine;

public class UnderwaterAnimals : MonoBehaviour
{

    private GameObject sharkPrefab;
    private GameObject turtlePrefab;
    private GameObject fishPrefab;
    private GameObject dolphinPrefab;
    private GameObject crabPrefab;
    private GameObject octopusPrefab;

    /// <summary>
    /// Defaults to zero, so unless set in the Inspector the dolphin array is empty and no dolphin
    /// spawns.
    /// </summary>
    public int dolphins = 0;

    /// <summary>
    /// GetAnimalPosition reads indices 0 and 1 as min and max height, so two entries are needed;
    /// crabs override the height.
    /// </summary>
    public float[] animalsYRange = new float[] {0f, 4f};
    public int sharks = 1; 
    public int turtles = 1; 
    public int crabs = 1;
    public int fishes = 8;
    public int octopuses = 1;

    /// <summary>
    /// Reallocated on each spawn pass with one slot per requested animal, in creation order.
    /// </summary>
    public GameObject[] sharkInstances;
    public GameObject[] turtlesInstances;
    public GameObject[] dolphinsInstances;
    public GameObject[] crabsInstances;
    public GameObject[] fishesInstances;
    public GameObject[] octopusesInstances;

    /// <summary>
    /// Only x and z are read, as magnitudes of the spawn offset; height comes from animalsYRange.
    /// </summary>
    public Vector3 minPositionRange;
    public Vector3 maxPositionRange;

    /// <summary>
    /// Every animal is parented here, but the positions passed to Instantiate are world-space.
    /// </summary>
    public Transform parent;
    /// <summary>
    /// Added to both spawn points and movement boxes, so moving it shifts the whole group.
    /// </summary>
    public Vector3 basePosition;

    /// <summary>
    /// Only the octopus spawner reads this flag, tinting each octopus with octopusNightColor.
    /// </summary>
    public bool nightMode = false;
    [ConditionalHide("nightMode", true)]
    public Color octopusNightColor;

  
    
    void Start()
    {

        // With the bundle manager present, prefabs are fetched by bundle path and asset name;
        // otherwise the same models come from a Resources path.
        if (ABManager.GetInstance() != null)
        {
            sharkPrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/shark", "shark");
            turtlePrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/turtle", "turtle");
            fishPrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/fish", "fish");
            dolphinPrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/dolphin", "dolphin");
            crabPrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/crab", "crab");
            octopusPrefab = ABManager.GetInstance().GetAsset<GameObject>("prefabs/experiences/octopus", "octopus");
        }
        else
        {
            sharkPrefab = Resources.Load<GameObject>("AssetBundle/Experiences/Models/shark/Models/shark");
            turtlePrefab = Resources.Load<GameObject>("AssetBundle/Experiences/Models/turtle/Models/turtle");
            fishPrefab = Resources.Load<GameObject>("AssetBundle/Experiences/Models/fish/Models/fish");
            dolphinPrefab = Resources.Load<GameObject>("AssetBundle/Experiences/Models/dolphin/Models/dolphin");
            crabPrefab = Resources.Load<GameObject>("AssetBundle/Experiences/Models/crab/Models/crab");
            octopusPrefab = Resources.Load<GameObject>("AssetBundle/Experiences/Models/octopus/Models/octopus");
        }

        CreateMarineAnimals();
    }

    private void CreateMarineAnimals()
    {
        CreateSharks();
        CreateTurtles();
        CreateFishes();
        CreateDolphins();
        CreateOctopuses();
        CreateCrabs();
    }

    private void CreateSharks()
    {
        sharkInstances = new GameObject[sharks];
        for (int i = 0; i < sharks; ++i)
        {
            Vector3 sharkPosition = GetAnimalPosition();
            // The int overload of Random.Range excludes its max, so yaw is a whole number of
            // degrees from 0 to 359.
            Quaternion sharkRotation = Quaternion.Euler(new Vector3(0.00f, Random.Range(0, 360), 0.00f));
            GameObject newShark = Instantiate(sharkPrefab, sharkPosition, sharkRotation, parent);
            // Replaces the prefab's own local scale; sharks are three times the size of the other
            // species.
            newShark.transform.localScale = new Vector3(6f, 6f, 6f);

            // Timings of 8 to 16 and a box from -30 to 30 in x and z and 1 to 6 in y, all offset
            // by basePosition.
            RandomMovement rm = newShark.AddComponent<RandomMovement>();
            rm.minDuration = 8f;
            rm.maxDuration = 16f;
            rm.minRange = new Vector3(-30f, 1f, -30f) + basePosition;
            rm.maxRange = new Vector3(30f, 6f, 30f) + basePosition;
            rm.rotates = true;

            // Linking the rotator through rotateScr is what ties the two components on the same
            // object together.
            RotateTowards rsc = newShark.AddComponent<RotateTowards>();
            rsc.speed = 1f;
            rm.rotateScr = rsc;
            sharkInstances[i] = newShark;
        }
    }

    private void CreateTurtles()
    {
        turtlesInstances = new GameObject[turtles];
        for (int i = 0; i < turtles; ++i)
        {
            Vector3 turtlePosition = GetAnimalPosition();
            Quaternion turtleRotation = Quaternion.Euler(new Vector3(0.00f, Random.Range(0, 360), 0.00f));
            GameObject newTurtle = Instantiate(turtlePrefab, turtlePosition, turtleRotation, parent);
            newTurtle.transform.localScale = new Vector3(2f, 2f, 2f);

            // Same box as sharks, but slower timings of 12 to 30 and a rotator speed of 2.
            RandomMovement rm = newTurtle.AddComponent<RandomMovement>();
            rm.minDuration = 12f;
            rm.maxDuration = 30f;
            rm.minRange = new Vector3(-30f, 1f, -30f) + basePosition;
            rm.maxRange = new Vector3(30f, 6f, 30f) + basePosition;
            rm.rotates = true;

            RotateTowards rsc = newTurtle.AddComponent<RotateTowards>();
            rsc.speed = 2f;
            rm.rotateScr = rsc;

            turtlesInstances[i] = newTurtle;
        }
    }

    private void CreateFishes()
    {
        fishesInstances = new GameObject[fishes];
        for (int i = 0; i < fishes; ++i)
        {
            Vector3 fishPosition = GetAnimalPosition();
            Quaternion fishRotation = Quaternion.Euler(new Vector3(0.00f, Random.Range(0, 360), 0.00f));
            GameObject newFish = Instantiate(fishPrefab, fishPosition, fishRotation, parent);
            newFish.transform.localScale = new Vector3(2f, 2f, 2f);

            RandomMovement rm = newFish.AddComponent<RandomMovement>();
            rm.minDuration = 12f;
            rm.maxDuration = 20f;
            rm.minRange = new Vector3(-30f, 1f, -30f) + basePosition;
            rm.maxRange = new Vector3(30f, 6f, 30f) + basePosition;
            rm.rotates = true;

            RotateTowards rsc = newFish.AddComponent<RotateTowards>();
            rsc.speed = 1f;
            rm.rotateScr = rsc;

            fishesInstances[i] = newFish;
        }
    }

    private void CreateDolphins()
    {
        dolphinsInstances = new GameObject[dolphins];
        for (int i = 0; i < dolphins; ++i)
        {
            Vector3 dolphinPosition = GetAnimalPosition();
            Quaternion dolphinRotation = Quaternion.Euler(new Vector3(0.00f, Random.Range(0, 360), 0.00f));
            GameObject newDolphin = Instantiate(dolphinPrefab, dolphinPosition, dolphinRotation, parent);
            newDolphin.transform.localScale = new Vector3(2f, 2f, 2f);

            RandomMovement rm = newDolphin.AddComponent<RandomMovement>();
            rm.minDuration = 8f;
            rm.maxDuration = 16f;
            rm.minRange = new Vector3(-30f, 1f, -30f) + basePosition;
            rm.maxRange = new Vector3(30f, 6f, 30f) + basePosition;
            rm.rotates = true;

            RotateTowards rsc = newDolphin.AddComponent<RotateTowards>();
            rsc.speed = 1f;
            rm.rotateScr = rsc;

            dolphinsInstances[i] = newDolphin;
        }
    }

    private void CreateOctopuses()
    {
        octopusesInstances = new GameObject[octopuses];
        for (int i = 0; i < octopuses; ++i)
        {
            Vector3 octopusPosition = GetAnimalPosition();
            Quaternion octopusRotation = Quaternion.Euler(new Vector3(0.00f, Random.Range(0, 360), 0.00f));
            GameObject newOctopus = Instantiate(octopusPrefab, octopusPosition, octopusRotation, parent);
            Transform t = newOctopus.transform;
            t.localScale = new Vector3(2f, 2f, 2f);

            RandomMovement rm = newOctopus.AddComponent<RandomMovement>();
            rm.minDuration = 8f;
            rm.maxDuration = 16f;
            rm.minRange = new Vector3(-30f, 1f, -30f) + basePosition;
            rm.maxRange = new Vector3(30f, 6f, 30f) + basePosition;
            rm.rotates = true;

            RotateTowards rsc = newOctopus.AddComponent<RotateTowards>();
            rsc.speed = 1f;
            rm.rotateScr = rsc;

            // Starts the swim animation on the first Animator found in the octopus hierarchy.
            newOctopus.GetComponentInChildren<Animator>().SetTrigger("swim");
            if( nightMode){
                Debug.Log("Setting Color to Octopus");
                // Reading material gives this renderer its own material copy, so the tint changes
                // only this octopus.
                t.GetComponentInChildren<SkinnedMeshRenderer>().material.color = octopusNightColor;
            }

            octopusesInstances[i] = newOctopus;
        }
    }

    
    private void CreateCrabs()
    {
        crabsInstances = new GameObject[crabs];
        // This height replaces the random spawn y and is both the min and max y of the movement
        // box, so the box has no vertical extent.
        float y = -1.2f;
        for (int i = 0; i < crabs; ++i)
        {
            Vector3 crabPosition = GetAnimalPosition();
            crabPosition.y = y + basePosition.y;
            Quaternion crabRotation = Quaternion.Euler(new Vector3(0.00f, Random.Range(0, 360), 0.00f));
            GameObject newCrab = Instantiate(crabPrefab, crabPosition, crabRotation, parent);
            newCrab.transform.localScale = new Vector3(2f, 2f, 2f);

            // Crabs get a narrower 40 by 40 area and longer 16 to 24 timings; with animateSpeed,
            // the walk_speed parameter gets a range of 0.25 to 1 and SMOOTHERSEP easing.
            RandomMovement rm = newCrab.AddComponent<RandomMovement>();
            rm.minDuration = 16f;
            rm.maxDuration = 24f;
            rm.minRange = new Vector3(-20f, y, -20f) + basePosition;
            rm.maxRange = new Vector3(20f, y, 20f) + basePosition;
            rm.rotates = true;
            rm.animateSpeed = true;
            rm.minSpeed = 0.25f;
            rm.maxSpeed = 1f;
            rm.parameterName = "walk_speed";
            rm.movementType = LERP_TYPE.SMOOTHERSEP;

            RotateTowards rsc = newCrab.AddComponent<RotateTowards>();
            rsc.speed = 1f;
            rm.rotateScr = rsc;

            // Walking is switched on once here, and the same child Animator is handed to
            // RandomMovement for the speed parameter.
            Animator animator = newCrab.GetComponentInChildren<Animator>();
            animator.SetBool("walking", true);
            rm.animator = animator;
            // Turns the animated child a quarter turn about y relative to the crab root,
            // offsetting the model's facing from the root's forward.
            animator.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0.00f, 90f, 0.00f));

            crabsInstances[i] = newCrab;
        }
    }

    /// <summary>
    /// x and z take a magnitude from min/maxPositionRange, each with its own random sign; y comes
    /// from animalsYRange.
    /// </summary>
    private Vector3 GetAnimalPosition()
    {

        // Example: min.x 5 and max.x 10 give x in [-10,-5] or [5,10]; a min of 0 allows all of
        // [-10,10].
        float xPos =  Random.Range(minPositionRange.x, maxPositionRange.x) * ((Random.Range(0f, 1f) > 0.5f) ? 1 : -1);
        float yPos = Random.Range(animalsYRange[0], animalsYRange[1]);
        float zPos = Random.Range(minPositionRange.z, maxPositionRange.z) * ((Random.Range(0f, 1f) > 0.5f) ? 1 : -1);

        // basePosition is added last, so animalsYRange heights are relative to it too.
        return new Vector3(xPos, yPos, zPos) + basePosition;
    }
}
