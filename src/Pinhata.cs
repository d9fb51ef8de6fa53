/*
 * Runs a hittable hanging object. A click whose ray hits its layer counts as a hit: particles puff
 * at the hit point, the holder spins briefly, and a pitched hit sound plays with a random fairy
 * clip. When ableToDecreaseHits is set, the eleventh counted hit breaks it. The animator stops,
 * the two parts and the rope become physics bodies with torque, nav obstacles and confetti switch
 * on, and onBroke fires. After that, FixedUpdate slides the parts toward their floor markers for
 * two seconds and then raises their drag. Update removes the effects, the parts' and rope's
 * Rigidbody components, and this script twenty seconds later.
 */
using System;
using UnityEngine;

public class Pinhata : MonoBehaviour {
  private int hitsToBroke=10;
  public Action onBroke;
  public ParticleSystem hitParticles;
  private ParticleSystem.EmissionModule hitsEmission;
	public GameObject conffetis;

  public GameObject[] conffetisInsidePinnata=new GameObject[2];

  private int pinhataLayer;

  public Animator animtr;

  public Transform forceHolder;

  public float fixRotationSpeed;
  public float hitForce;

  public Rigidbody[] pinnataParts;
  public UnityEngine.AI.NavMeshObstacle[] pinnataPartsNavMeshObstacles;
  public Rigidbody pinnataRope;

  [HeaderAttribute("Parts Position on Floor")]
  public Transform[] partsFloorPosition;
  private Vector2[] partsFloorPositionV2=new Vector2[2];
  public float adjustSpeed=4f;

  private Vector3[] partsLerpPos=new Vector3[2];

  private AudioSource[] audioSrcs;
  private AudioClip[] fillingClips;


  private float timeToFixPosition=2f;
  private float confetisLifetime=20f;

  public bool ableToDecreaseHits = false;
  private float emitTime;
  private bool rotateToHit;
  private Vector3 hitRot;
  private float hitRotTimer;
  private bool animHitting;
  private bool fixFallingPosition;
  private bool timeOver = false;


  private void Start () {
    audioSrcs = GetComponentsInChildren<AudioSource>();
    // Turns the layer index into a one-bit mask for the raycast; for example, layer 9 becomes 512.
    pinhataLayer = 1 << gameObject.layer;

    hitsEmission = hitParticles.emission;
    hitsEmission.enabled = false;

    partsFloorPositionV2[0] = new Vector2(
      partsFloorPosition[0].position.x,
      partsFloorPosition[0].position.z
    );

    partsFloorPositionV2[1] = new Vector2(
      partsFloorPosition[1].position.x,
      partsFloorPosition[1].position.z
    );

    // The hit sound and the fairy clips come from asset bundles when the manager exists, and from
    // Resources otherwise. At least two child AudioSources are needed.
    audioSrcs[0].clip = ABManager.GetInstance() != null ?
      ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/projectile_hit", "projectile_hit") : Resources.Load<AudioClip>(
        "AssetBundle/Sounds/Sound FX/projectile_hit"
      );

    fillingClips = ABManager.GetInstance() != null ? new AudioClip[] {
      ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/fairy", "fairy_1"),
      ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/fairy", "fairy_2"),
      ABManager.GetInstance().GetAsset<AudioClip>("sounds/fx/fairy", "fairy_3")
    } : new AudioClip[] {
      Resources.Load<AudioClip>("AssetBundle/Sounds/Sound FX/fairy_1"),
      Resources.Load<AudioClip>("AssetBundle/Sounds/Sound FX/fairy_2"),
      Resources.Load<AudioClip>("AssetBundle/Sounds/Sound FX/fairy_3")
    };
  }

  private void Update () {
    emitTime -= Time.deltaTime;

    // Emission switches off 0.125 s after the latest hit.
    if (emitTime < 0 && hitsEmission.enabled)
      hitsEmission.enabled = false;

    // Once broken, clicks and swing handling stop, and only the cleanup countdown runs.
    if (!fixFallingPosition) {
      if (Input.GetMouseButtonDown(0)) {
        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        Debug.Log("Input mouse down 0");

        if (Physics.Raycast(
          ray,
          out hit,
          100,
          pinhataLayer
        )) {
          Hitted(hit.point);
        }
      }

      if (animHitting) {
        hitRotTimer -= Time.deltaTime;

        // For 0.25 s after a hit, the holder spins at hitRot degrees per second. It then eases
        // back upright, keeping its yaw, until it is within 1 degree.
        if (hitRotTimer > 0) {
          forceHolder.Rotate(hitRot * Time.deltaTime);
        } else
        if (Quaternion.Angle(forceHolder.localRotation, Quaternion.identity) > 1) {
          forceHolder.localRotation = Quaternion.Lerp(
            forceHolder.localRotation,
            Quaternion.Euler(0, forceHolder.localEulerAngles.y, 0),
            Time.deltaTime * fixRotationSpeed
          );
        }
      }
    } else {
        // Counts 20 s from the break. Destroy on a Rigidbody removes only that component, and
        // Destroy(this) removes only this script.
        confetisLifetime -= Time.deltaTime;
        if(confetisLifetime<0f){
          Destroy(hitParticles.gameObject);
          Destroy(conffetis.gameObject);
          Destroy(conffetisInsidePinnata[0].gameObject);
          Destroy(conffetisInsidePinnata[1].gameObject);
          Destroy(pinnataParts[0]);
          Destroy(pinnataParts[1]);
          Destroy(pinnataRope);
          Destroy(this);
        }
    }
  }

  private void FixedUpdate()
  {
    // Runs only during the first two seconds after breaking, counted in fixed steps.
    if(fixFallingPosition && !timeOver){
      timeToFixPosition -= Time.deltaTime;

      // Each step moves a part by a fraction Time.deltaTime*adjustSpeed of the way to its marker.
      // With adjustSpeed 4 and a 0.02 s step, that is 8% of the gap. The height is kept, so
      // physics still drives the fall.
      partsLerpPos[0] = Vector3.Lerp(
            pinnataParts[0].position,
            partsFloorPosition[0].position,
            Time.deltaTime * adjustSpeed
        );
        partsLerpPos[0].y = pinnataParts[0].position.y;
      partsLerpPos[1] = Vector3.Lerp(
            pinnataParts[1].position,
            partsFloorPosition[1].position,
            Time.deltaTime * adjustSpeed
        );
        partsLerpPos[1].y = pinnataParts[1].position.y;

      pinnataParts[0].
        MovePosition(partsLerpPos[0]);

        pinnataParts[1].
        MovePosition(partsLerpPos[1]);

      if(timeToFixPosition<0f){
        // Heavy drag then damps what motion is left, and timeOver ends this adjustment.
        pinnataRope.angularDrag=10f;
        pinnataParts[0].angularDrag=10f;
        pinnataParts[1].angularDrag=10f;

        pinnataRope.drag=7f;
        pinnataParts[0].drag=7f;
        pinnataParts[1].drag=7f;

       timeOver=true;
      }
    
  }
  }

  private void Hitted(Vector3 point) {
    Debug.Log("Particles hit");

    hitParticles.transform.position = point;
    emitTime = 0.125f;
    hitsEmission.enabled = true;

    hitRot = forceHolder.forward * hitForce;
    // The spin's y component is replaced by a random whole number from -180 to 179.
    hitRot.y = UnityEngine.Random.Range(-180, 180);

    hitRotTimer = 0.25f;

    audioSrcs[0].pitch = UnityEngine.Random.Range(0.6f, 2);
    audioSrcs[0].Play();

    // Range(0,3) picks one of the three fairy clips.
    audioSrcs[1].clip = fillingClips[UnityEngine.Random.Range(0,3)];
    audioSrcs[1].Play();

    // The animator trigger is set only on the first hit. animHitting then stays true, which also
    // turns on the swing handling in Update.
    if (!animHitting) {
      animtr.SetTrigger("hitting");
      animHitting = true;
    }

    if(ableToDecreaseHits){
      // Pre-decrement: starting from 10, the eleventh counted hit reaches -1 and breaks it.
      if(--hitsToBroke<0){
        BrokePinnata();
            if(onBroke!=null)
              onBroke.Invoke();
        fixFallingPosition=true;
      }

    }

  }
  /// <summary>
  /// Calling this directly breaks the object without touching the hit count and without invoking
  /// onBroke.
  /// </summary>
  public void BrokePinnata(){
    animtr.enabled=false;

    fixFallingPosition=true;

    pinnataParts[0].isKinematic=false;
    pinnataParts[1].isKinematic=false;
    pinnataRope.isKinematic=false;
    

    pinnataParts[0].AddTorque(new Vector3(10,-15,10));
    pinnataParts[1].AddTorque(new Vector3(-15,-20,15));

    pinnataPartsNavMeshObstacles[0].enabled=true;
    pinnataPartsNavMeshObstacles[1].enabled=true;

    conffetisInsidePinnata[0].SetActive(true);
    conffetisInsidePinnata[1].SetActive(true);
    conffetis.SetActive(true);
  }
}
