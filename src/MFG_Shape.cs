/*
 * Holds one connect-the-dots shape whose child transforms are its dots. Init numbers the children
 * from 1 in hierarchy order, places the shape in front of the main camera, draws the fixed
 * autoDots lines and spawns a numbered sphere per dot. All spheres and lines go into a separate
 * container object, so joystick input in Update rotates them around the shape's position. Join
 * adds a line for each correct pair, and Clean destroys everything that was created and hides the
 * shape.
 */
using System.Collections.Generic;
using UnityEngine;

public class MFG_Shape : MonoBehaviour
{
    public enum DIF
    {
        EASY = 0,
        NORMAL = 1,
        HARD = 2
    }

    /// <summary>
    /// K6_MLV_MFG keeps every EASY and NORMAL shape and up to three random HARD ones.
    /// </summary>
    public DIF difficulty;

    [System.Serializable]
    public class AutoDot
    {
        public Transform from;
        public Transform to;

        public AutoDot(Transform _from, Transform _to)
        {
            from = _from;
            to = _to;
        }
    }

    public string shapename = "";

    public string acCard;
    public string idShape;

    /// <summary>
    /// When 0, the controller requires dot count minus one joins.
    /// </summary>
    public int goal = 0;

    public List<Transform> drawDots = new List<Transform>();
    public List<AutoDot> autoDots = new List<AutoDot>();

    /// <summary>
    /// Dot numbers that end a stroke: joining into one adds an extra joinCount and marks it joined.
    /// Example: joinCount 2, join 3 to 4 with 4 listed gives 4 after Update's own increment, so the
    /// next start must be sphere 5.
    /// </summary>
    public List<int> dotBreakPoints = new List<int>();

    LineRenderer lineRenderer = new LineRenderer();

    /// <summary>
    /// Created in Awake and named from shapename; pivot and parent for all spheres and lines.
    /// </summary>
    GameObject parentShapeContainer;

    /// <summary>
    /// Every object Clean destroys.
    /// </summary>
    List<GameObject> cachedGameObjects = new List<GameObject>();

    void Awake()
    {
        lineRenderer = gameObject.AddComponent<LineRenderer>();
        lineRenderer.enabled = false;
        drawDots = new List<Transform>();
        // Shrinks the template to a tenth, which also scales the child dot positions.
        transform.localScale = Vector3.one * 0.1f;
        parentShapeContainer = new GameObject(shapename + "_container");        
    }

    void AutoConnect()
    {
        int max = autoDots.Count;

        for (int i = 0; i < max; i++)
        {
            GameObject g = new GameObject();

            LineRenderer lR = g.AddComponent<LineRenderer>();

            lR.startWidth = K6_MLV_MFG.instance.lineWidth; //Width at start
            lR.endWidth = K6_MLV_MFG.instance.lineWidth; //Width at end
            lR.numCapVertices = 1; //Round edges of line
            lR.material = K6_MLV_MFG.instance.lineMaterial;
            lR.startColor = K6_MLV_MFG.instance.lineConnectStart;
            lR.endColor = K6_MLV_MFG.instance.lineConnectEnd;
            lR.positionCount = 2;
            lR.SetPosition(0, autoDots[i].from.position);
            lR.SetPosition(1, autoDots[i].to.position);
            // g is created at the world origin and SetParent keeps its world pose, so the points
            // first land on the dots and later rotate with the container.
            lR.useWorldSpace = false;
            g.transform.SetParent(parentShapeContainer.transform);

            cachedGameObjects.Add(g);
        }

    }

    /// <summary>
    /// Sphere i gets number i + 1 at drawDots[i] and is registered in both mfgList and the cache.
    /// </summary>
    public void CreateSpheres()
    {
        int max = drawDots.Count;

        for (int i = 0; i < max; i++)
        {
            MFG_NumberSphere sphere = Instantiate(K6_MLV_MFG.instance.numberSphere);
            sphere.name = "Dot_" + (i + 1).ToString();
            sphere.SetSphere(drawDots[i].position, i + 1);
            sphere.transform.SetParent(parentShapeContainer.transform);

            K6_MLV_MFG.instance.mfgList.Add(sphere);
            cachedGameObjects.Add(sphere.gameObject);
        }
    }

    public void Join(MFG_NumberSphere a, MFG_NumberSphere b)
    {
        GameObject g = new GameObject();

        LineRenderer lR = g.AddComponent<LineRenderer>();

        lR.startWidth = K6_MLV_MFG.instance.lineWidth; //Width at start
        lR.endWidth = K6_MLV_MFG.instance.lineWidth; //Width at end
        lR.numCapVertices = 1; //Round edges of line
        lR.material = K6_MLV_MFG.instance.lineMaterial;
        lR.startColor = K6_MLV_MFG.instance.lineConnectStart;
        lR.endColor = K6_MLV_MFG.instance.lineConnectEnd;
        lR.positionCount = 2;

        if (a == null || b == null)
            return;

        lR.SetPosition(0, a.transform.position);
        lR.SetPosition(1, b.transform.position);

        a.SetConnected();
        b.SetConnected();

        // At most one break point is applied per join.
        foreach (int p in dotBreakPoints)
        {
            if (p == b.num)
            {
                K6_MLV_MFG.instance.joinCount += 1;
                b.joined = true;
                break;
            }
        }

        lR.useWorldSpace = false;
        g.transform.SetParent(parentShapeContainer.transform);

        cachedGameObjects.Add(g);
    }

    /// <summary>
    /// Order matters: drawDots must be filled and the shape positioned before AutoConnect and
    /// CreateSpheres read world positions.
    /// </summary>
    public void Init()
    {
        K6_MLV_MFG.instance.mfgList = new List<MFG_NumberSphere>();

        // drawDots is rebuilt here, so calling Init again on the same shape does not add the
        // children again.
        drawDots.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).name = (i + 1).ToString();
            drawDots.Add(transform.GetChild(i));
        }

        gameObject.SetActive(true);
        lineRenderer.enabled = true;

        if (DataManager.instance.arIsSupported)
        {
            // The offset is along the world forward axis, 1 unit with AR and 1.2 units without.
            transform.position = Camera.main.transform.position + Vector3.forward;
        }
        else
        {
            transform.position = Camera.main.transform.position + Vector3.forward * 1.2f;
        }

        transform.LookAt(Camera.main.transform);

        // Moves the rotation pivot onto the shape.
        parentShapeContainer.transform.position = transform.position;

        AutoConnect();
        CreateSpheres();
    }    

    public void Clean()
    {
        foreach (GameObject g in cachedGameObjects)
        {
            Destroy(g);
        }

        if (lineRenderer != null)
        {
            lineRenderer.enabled = false;
            lineRenderer.positionCount = 0;
        }
        gameObject.SetActive(false);
    }

    float x, y;

    void Update()
    {
        if (JoyStick.GetInstance() != null)
        {
            if (JoyStick.GetInstance().GetJoyVector() != Vector3.zero)
            {
                K6_MLV_MFG.instance.handHint.HideHand();

                // Full deflection turns 90 degrees per second: joystick y turns around the x axis
                // and joystick x around the y axis; the angles accumulate and replace the
                // container's rotation.
                x += Time.deltaTime * 90f * JoyStick.GetInstance().GetJoyVector().y;
                y += Time.deltaTime * 90f * JoyStick.GetInstance().GetJoyVector().x;

                Vector3 fixR = new Vector3(x, y, 0);

                parentShapeContainer.transform.rotation = Quaternion.Euler(fixR);
            }
        }
    }
}
