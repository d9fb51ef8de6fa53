/*
 * Throws the companion in an arc and leaves a coloured paint splash where it lands. Start gives
 * the tile, its touch particles and the splash template one shared random colour. Update polls a
 * 0.4-unit sphere for the companion, and Interaction hides hints and walks the agent onto the
 * tile. Done alternates on doneStatus: the first call starts the jump, and the next call places a
 * copy of the splash and rearms the tile.
 */
using UnityEngine;


public class TileJumperSplash : MonoBehaviour
{
    /// SERIALIZABLE DATA
    [Header("Jump Settings")]
    public Vector3 jumpTarget;
    public MeshRenderer jumpMeshColor;
    public ParticleSystem paintTouch;
    public MeshRenderer paintSplash;
    /// SERIALIZABLE DATA

    private BoxCollider col;
    private bool isEntering = false;
    private AudioSource audioSource;
    private AudioClip audioOnTouch, audioOnFall;

    private int doneStatus;

    void Awake()
    {
        // The scene's splash renderer serves as an inactive template that Done clones.
        paintSplash.gameObject.SetActive(false);      
        col = GetComponent<BoxCollider>();
        audioSource = GetComponent<AudioSource>();
        audioOnTouch = Resources.Load<AudioClip>("World/Sounds/effect_paint_bucket");
        audioOnFall = Resources.Load<AudioClip>("World/Sounds/effect_splash");
    }

    void Start()
    {      
        // A single colour is drawn once and applied to the tile mesh, the particle start colour
        // and the splash material.
        Color colorRand = ViewManager.instance.GetColor(false, false);
        jumpMeshColor.material.color = colorRand;

        var main = paintTouch.main;
        main.startColor = colorRand;

        paintSplash.material.color = colorRand;
    }

    void Update()
    {
        if (isEntering)
            return;

        Collider[] hitColliders = Physics.OverlapSphere(transform.position, .4f);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].CompareTag("COMPANION"))
            {
                Interaction();
                break;
            }
        }

        return;
    }

    public void Interaction()
    {
        HintSystemManager.instance.Enable(false);
        isEntering = true;
        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(transform.position, gameObject);
    }

    public void Done()
    {
        // doneStatus 1 means the jump has already started, so this call finishes it.
        if (doneStatus == 1)
        {
            audioSource.clip = audioOnFall;

            Vector3 pos = transform.position + transform.forward + jumpTarget;
            // Uses the same landing point as DoJump, lowered 0.48 so the splash sits below the
            // target.
            pos.y = pos.y - 0.48f;

            // The clone starts inactive like its template, which is why SetActive is called.
            MeshRenderer mesh = Instantiate<MeshRenderer>(paintSplash);
            mesh.transform.position = pos;
            mesh.gameObject.SetActive(true); // Enable again

            audioSource.Play();

            isEntering = false;
            col.enabled = true;

            // Reset so that the next Done call starts a fresh jump.
            doneStatus = 0;
            HintSystemManager.instance.Enable(true);
        }
        else
        {
            doneStatus = 1;
            DoJump();
        }
    }

    private void DoJump()
    {
        DataManager.instance.LogEvent("child", "tile_used", "tile_jumper_splash", 1);

        paintTouch.Play();
        audioSource.clip = audioOnTouch;
        // The collider stays off until the second Done call turns it back on.
        col.enabled = false;

        audioSource.Play();
        CompanionWorldCore.instance.m_companionWorldTweens.Parabola(transform.position + transform.forward + jumpTarget, 3, gameObject);
    }

    private void OnDrawGizmos()
    {
        var A = transform.position;
        var B = transform.position + transform.forward + jumpTarget;
        var apex = Vector3.Lerp(A, B, .5f);
        apex.y += 3;
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(A, apex);
        Gizmos.color = Color.green;
        Gizmos.DrawSphere(apex, 0.2f);                              
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(apex, B);
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(B, 0.5f);
    }
}
