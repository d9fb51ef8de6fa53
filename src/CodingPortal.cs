/*
 * Animates a portal with rising lines and sparks. Update runs two timers: one spawns a line every
 * linesCooldownBase seconds, the other spawns a spark after a random delay. Lines move by speed
 * each frame and fade out once their local Y passes maxY. Each spark is attached to a random live
 * line and stretches and fades. lines and linesMaterial are parallel lists whose indexes must stay
 * aligned. ActivatePortal speeds up every part of the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class CodingPortal : MonoBehaviour {
    
    public GameObject lineModel;
    public GameObject sparkModel;

    List<Transform> lines = new List<Transform>();
	/// <summary>
	/// Holds the instanced material of each line at the same index as its transform in lines.
	/// </summary>
	List<Material> linesMaterial = new List<Material> ();
    List<Transform> destroyList = new List<Transform>();

    private Transform t;
    
    public float minY;
    public float maxY;

    public Vector3 speed;

    private float linesCooldownBase = 2f;
    private float sparksCooldownMax = 0.1f;

    private float coolddown = 0f;
    private float linesCooldown = 0f;

    /// <summary>
    /// Marks lines that are already fading, so that Update starts only one DestroyLine per line.
    /// </summary>
    List<Transform> dyingLines = new List<Transform>();

    private float lineLifeDuration = 1f;
    private float sparkAnimationDuration = 2f;

    public Color activeColor;
    public MeshRenderer portalMeshRdr;

    // Use this for initialization
    void Start () {

        t = transform;
		
	}
	
	// Update is called once per frame
	void Update () {

        coolddown -= Time.deltaTime;
        linesCooldown -= Time.deltaTime;

        if(linesCooldown < 0f)
        {
            CreateLine();
            linesCooldown = linesCooldownBase;
        }

        if(coolddown < 0f)
        {
            CreateSpark();
            // The next spark comes after a random delay in [0, sparksCooldownMax), which is 0 to
            // 0.1 s before activation.
            coolddown = Random.Range(0,sparksCooldownMax);
        }
        
        for(int i = 0; i < lines.Count; i++)
        {
            if(lines[i] != null)
            {
                // Translate with no space argument moves in each line's local space.
                lines[i].Translate(Time.deltaTime * speed);
            }
        }

        // Iterates backwards and only starts coroutines; the list is changed later, inside
        // DestroyLine.
        for(int i = lines.Count-1; i >= 0 ; i--)
        {
            if(lines[i] != null && lines[i].localPosition.y > maxY && !dyingLines.Contains(lines[i]))
            {
                StartCoroutine(DestroyLine(lines[i]));
            }
        }

        
	}

    IEnumerator DestroyLine(Transform line)
    {
        dyingLines.Add(line);

        float interpolator = 0;
        Material lineMat = line.GetComponent<MeshRenderer>().material;

        Color matCol = lineMat.GetColor("_Color");
        float matAlpha = matCol.a;

        while( interpolator < 1f)
        {
            interpolator += Time.deltaTime / lineLifeDuration;

            matCol.a = Mathf.Lerp(matAlpha,0f,interpolator);
            lineMat.color = matCol;

            yield return null;
        }
        
        // Looks the index up again after the fade, because lines removed in the meantime shift
        // positions; both parallel lists are then cut at that same index.
        int index = lines.IndexOf(line);

        dyingLines.Remove(line);

        Destroy(lines[index].gameObject);
        lines.RemoveAt(index);
		linesMaterial.RemoveAt (index);

    }

    private void CreateLine()
    {
        GameObject g = Instantiate<GameObject>(lineModel,t.position + new Vector3(0,minY,0),Quaternion.identity,t);
        g.SetActive(true);
        lines.Add(g.transform);

		// Added right after the transform so the two lists keep matching indexes.
		linesMaterial.Add (g.GetComponent<MeshRenderer> ().material);
    }

    void CreateSpark()
    {
        // With no lines, Random.Range(0,0) returns 0 and the Count check skips the spark.
        int index = Random.Range(0,lines.Count);

        if(lines.Count > index && lines[index] != null)
        {
            // Parents the spark to the chosen line at its origin with a random yaw, so it travels
            // with the line and is destroyed with it.
            GameObject g = Instantiate<GameObject>(sparkModel,Vector3.zero,Quaternion.Euler(0, Random.Range(0,360), 0),lines[index]);
            g.transform.localPosition = Vector3.zero;

            SpriteRenderer sprite = g.GetComponentInChildren<SpriteRenderer>();

			// The sprite shares the line's material; its own color starts from the line color at
			// full alpha.
			sprite.material = linesMaterial[index];

			Color sparkInitialColor = linesMaterial[index].GetColor("_Color");
			sparkInitialColor.a = 1;

			sprite.color = sparkInitialColor;

            g.SetActive(true);

            StartCoroutine(SparkAnimation(g.transform,sprite));
        }
    }

    IEnumerator SparkAnimation(Transform sparkT,SpriteRenderer sparkSprite)
    {
        float interpolator = 0f;

        Transform spriteT = sparkSprite.transform;

        Vector3 initScale = spriteT.localScale;

        // Stretches the sprite's Y scale by a random 15 to 25 over the animation.
        Vector3 endScale = initScale + new Vector3(0,Random.Range(15f,25f),0);

        Color initColor = sparkSprite.color;
        Color endColor = initColor;
        endColor.a = 0;

        while( interpolator < 1f)
        {
            // Stops if the sprite was destroyed, for example together with its parent line.
            if(spriteT == null)
                break;

            interpolator += Time.deltaTime / sparkAnimationDuration;
   
            spriteT.localScale = Vector3.Lerp(initScale,endScale,interpolator);
            
            if(interpolator > 0.5f)
                sparkSprite.color = Color.Lerp(initColor,endColor,(interpolator - 0.5f) / 0.5f);

            yield return null;           
        }

        if(spriteT != null)
            Destroy(sparkT.gameObject);

    }

	/// <summary>
	/// Speeds the effect up fourfold: line cooldown 2 s becomes 0.5 s, and the spark maximum delay
	/// 0.1 s becomes 0.0125 s because it is divided by 8. Each call compounds these changes, then
	/// the portal material's _Color is animated toward activeColor over 1 s.
	/// </summary>
	public void ActivatePortal(){
		
		float VELOCITY_BOOST = 4;

		speed *= VELOCITY_BOOST;

		lineLifeDuration /= VELOCITY_BOOST;
		sparkAnimationDuration /= VELOCITY_BOOST;

		linesCooldownBase /= VELOCITY_BOOST;
		sparksCooldownMax /= VELOCITY_BOOST * 2;

		StartCoroutine(UnityComplements.MaterialColorAnim(portalMeshRdr.material,activeColor,"_Color",1f));
	}

}
