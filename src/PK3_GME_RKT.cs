/*
 * Runs a steering game in which the player keeps a ship on a curved path laid over a sphere of
 * radius worldRadius, steering with this object's forward direction. Start sets up the asset
 * sources, and it must run before BeginGame, which loads the prefabs, builds the ship and calls
 * NewLevel. NewLevel picks a difficulty from the levels table and GenPath rebuilds the numbered
 * circles, the spline points in pos, the rings and the gapped ribbon mesh. Each LateUpdate first
 * waits for the view to line up with the ship, then tracks its progress along pos, scores rings
 * and ends the round through Right or Wrong. Those start coroutines that pause tracking, record
 * the attempt and then regenerate or reset the path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PK3_GME_RKT : LearningActivity
{

    /// <summary>
    /// Shown at most once per component; doneHintVR blocks repeats on later BeginGame calls.
    /// </summary>
    public UIHintVR uiHintVR;
    bool doneHintVR;

	public bool altMode;

	/// <summary>
	/// Point that the ship trails behind; LateUpdate keeps it tailRadius from the view target and
	/// on the sphere, and the ship's model looks away from it.
	/// </summary>
	public Transform tailGuide;
	public LineRenderer lineRenderer;

	/// <summary>
	/// Scales how fast each BgObject spins in place, while bgRotTFactor scales how fast it orbits
	/// the world origin.
	/// </summary>
	public float bgRotFactor = 0.2f;
	public float bgRotTFactor = 0.2f;
	/// <summary>
	/// Compared against the squared distance moved times worldRadius; with defaults 0.01 * 20 =
	/// 0.2, so the ship must move about 0.45 units before the last heading sample moves.
	/// </summary>
	public float minRotMov = 0.01f;

	/// <summary>
	/// Background objects are placed at a random distance in [bgObjectsDistance - bgObjectsVar,
	/// bgObjectsDistance + bgObjectsVar], which is 16 to 24 with the defaults.
	/// </summary>
	public float bgObjectsDistance = 20f;
	public float bgObjectsVar = 4f;

	/* -----------------------------
		START LEVELS EFFECT
	----------------------------- */
	List<MeshRenderer> numberCircles = new List<MeshRenderer>();
	float langle;
	/// <summary>
	/// Difficulty settings for a round; NewLevel copies each field over the matching public field
	/// before calling GenPath.
	/// </summary>
	[System.Serializable]
	class Level {
		public int emptyMinStep = 1;
		public int emptyMaxStep = 3;
        public float curvatureMax = .2f;
        public int numSegments = 10;
		public float ringSize = .5f;
		public Level() {}
		/// <summary>
		/// Argument order is gap interval min and max, curvature, segment count, then ring size.
		/// </summary>
		public Level(int ems, int eMs, float cM, int nS, float rs) {
			emptyMinStep = ems;
			emptyMaxStep = eMs;
			curvatureMax = cM;
			numSegments = nS;
			ringSize = rs;

		}
	}
	/// <summary>
	/// Indexed by nextLevel / 2, and the progress bar gets levels.Length * 2 steps, so nextLevel 0
	/// and 1 use the first entry, 2 and 3 the second, and 4 and 5 the third.
	/// </summary>
	Level[] levels = new Level[] {
		new Level(3, 4, 0.07f, 10, 1.4f),
		new Level(2, 3, 0.1f,  13, 1.2f),
		new Level(2, 3, 0.2f,  15, 1f),
	};
	/// <summary>
	/// Score at the start of the current round; Wrong restores it, so rings taken in a failed round
	/// are not kept.
	/// </summary>
	int lastScore = 0;
	/* -----------------------------
		END LEVELS EFFECT
	----------------------------- */

#region RANDOM_VARS
	public float worldRadius = 20f;
	/// <summary>
	/// Particle emission is maxEmissionRate * min(1, distance moved this frame / movRange); a move
	/// of 1.5 with the defaults gives 50.
	/// </summary>
	public float maxEmissionRate = 100f;
	public float movRange = 3f;
	/// <summary>
	/// Used as the t of Lerp(targetRot, current, t), so a small value keeps the ship's local
	/// rotation close to targetRot each frame.
	/// </summary>
	public float rotationMix = .1f;

	/// <summary>
	/// GenPath sets maxError to defaultTolerance * worldRadius, which is 2 units with the defaults;
	/// GetErr squares it to 4.
	/// </summary>
	public float defaultTolerance = 0.1f;

	/// <summary>
	/// ringRadius is ringSize * ringScale; with the first level's ringSize of 1.4 that gives 0.14.
	/// </summary>
	public float ringScale = .1f;
	/// <summary>
	/// Degrees of tilt applied to each ring around the axis perpendicular to both the path tangent
	/// and the radial direction.
	/// </summary>
	public float ringRotation = 20f;
	/// <summary>
	/// GenPath places a ring every (int)(ringSpam * splineSubdivs) spline points; 1.6 * 10 gives
	/// one ring every 16 points.
	/// </summary>
	public float ringSpam = 1.6f;
	/// <summary>
	/// Ribbon vertices are multiplied by this, which puts the mesh 10% farther from the origin than
	/// the path points.
	/// </summary>
	public float ringOffset = 1.1f;
	float maxError = 1f;

	/// <summary>
	/// Everything GenPath and CreateSpaceBackground instantiate; the next GenPath destroys them
	/// all.
	/// </summary>
	private List<GameObject> tmpObjects = new List<GameObject>();
	private List<Ring> rings = new List<Ring>();


	public float aRange = 1f;
	public float atv = 20f;
	
    /// <summary>
    /// Length of each step taken on the unit sphere before the point is projected back onto the
    /// sphere.
    /// </summary>
    public float segmentLength = 1f;
    /// <summary>
    /// Overwritten by NewLevel from the levels table, as are numSegments, the empty path intervals
    /// and ringSize.
    /// </summary>
    public float curvatureMax = 0.2f;
    public int numSegments = 10;
    public float xScale = 1f;

	/// <summary>
	/// Number of spline points generated for each segment between two numbered circles.
	/// </summary>
	public int splineSubdivs = 10;
	public float numScale = 1f;

	/// <summary>
	/// Bezier control points sit curving * half the chord length along the point tangents; 0 would
	/// give straight chords.
	/// </summary>
	public float curving = .5f;
	/// <summary>
	/// The ribbon index array is sized for lsegs - emptyPathes drawn segments.
	/// </summary>
	public int emptyPathes = 3;
	/// <summary>
	/// Full ribbon width is pathThickness * worldRadius, which is 2 units, or 1 on each side of the
	/// path.
	/// </summary>
	public float pathThickness = .1f;

	/// <summary>
	/// The ship is captured when the dot product of the two forward vectors exceeds 1 - 0.06 =
	/// 0.94, which is within roughly 20 degrees.
	/// </summary>
	public float captureAngleCos = 0.06f;
	/// <summary>
	/// The arrow indicator is shown while the dot product stays below 0.9, which is more than
	/// roughly 26 degrees off.
	/// </summary>
	public float indicatorAngleCos = 0.1f;

	/// <summary>
	/// Passed to the int Random.Range, whose maximum is exclusive, so with the first level's 3 and
	/// 4 the draw is always 3.
	/// </summary>
	public int minEmptyPathInterval = 1;
	public int maxEmptyPathInterval = 3;
	public float ringSize = 1f;
	public float tailRadius = 1f;
#endregion

#region SparceVars
    private float movVel = 10f;
    public float rotVel = 40f;
    public float velMix = 0.8f;
    public float rotAcc = 40f;
    public float velFac = 0.7f;
    public float dspRotLimit = 0.01f;
#endregion

    /// <summary>
    /// Zero by default, which means no background objects; the prefabs are reused in turn by i %
    /// bgObjectsPrefabs.Length.
    /// </summary>
    public int bgObjectsCount = 0;
    GameObject[] bgObjectsPrefabs; //fondo cósmico: 4 objetos

    /// <summary>
    /// Ship position at the last heading sample in LateUpdate.
    /// </summary>
    Vector3 ldir;

	/// <summary>
	/// Records the score, builds the next round's path unless the progress bar reports it is
	/// finished, and then either ends the activity or advances nextLevel. The path is generated
	/// before nextLevel is incremented, so the increment only affects the following round.
	/// </summary>
	public void NewLevel() {
		lastScore = score;
		if (!ActivityManager.instance.bar.Finish()) {
			Level level = levels[nextLevel / 2];
			minEmptyPathInterval = level.emptyMinStep;
			maxEmptyPathInterval = level.emptyMaxStep;
			curvatureMax = level.curvatureMax;
			numSegments = level.numSegments;
			ringSize = level.ringSize;
			GenPath();
		}

		if (ActivityManager.instance.bar.Finish() ) {
			beganGame = false;
			Debug.Log("FINISH ACTIVITY");
			// The round score becomes the coins won for this play.
			ActivityManager.instance.coins.coinsWonByPlay = score;
			ActivityManager.instance.DisplayFinishView();
		} else {
			Debug.Log("CONTINUE");
			nextLevel++;
		}

    }

	GameObject ringPrefab;
	public Color numberCircleNormalColor;
	public Color numberCirclePassedColor;

	int ringN;
	/// <summary>
	/// A scene instance cloned for every numbered circle; it is not in tmpObjects, so it survives
	/// each GenPath.
	/// </summary>
	GameObject segmentNPrefab;

	/// <summary>
	/// Builds one round, in this order: clear the old objects, walk random points over the unit
	/// sphere, place a numbered circle at each, fit a cubic Bezier spline through them into pos,
	/// drop rings along pos, and build a ribbon mesh that leaves out some segments. Finally it
	/// re-aims the uncaptured ship container at the path start and resets tracking state.
	/// </summary>
	public void GenPath() {
		ringN = (int) (ringSpam * splineSubdivs);
		maxError = defaultTolerance * worldRadius;
		ringRadius = ringSize * ringScale;

		foreach (GameObject xobj in tmpObjects) {
			Destroy(xobj);
		}
		tmpObjects.Clear();
		rings.Clear();
		numberCircles.Clear();

		// The background must be recreated because the destroy loop above also removed the
		// previous background objects.
		CreateSpaceBackground();

		List<Vector3> segments = new List<Vector3>();

		// With 10 segments there are 11 points, labelled 1 to 11.
		int lsegs = numSegments + 1;

		Vector3 segpos = Vector3.left;

		// A cross product with the radial point gives a direction tangent to the sphere; it is not
		// normalised, so the first step may be shorter than segmentLength.
		Vector3 sdir = Vector3.Cross(segpos, (Random.rotation * Vector3.up).normalized);	//ini direction

		for (int i = 0; i < lsegs; i++) {
			Vector3 unrsegpos = segpos + sdir * segmentLength;
			// Projecting back to the unit sphere keeps every path point at radius 1 before
			// scaling.
			Vector3 nsegpos = unrsegpos.normalized;
			sdir = (nsegpos - segpos).normalized;
			// Twists the heading around the radial axis by up to curvatureMax * 180 degrees; 0.07
			// for the first level gives at most ±12.6 degrees.
			sdir = Quaternion.AngleAxis(Random.Range(-curvatureMax, curvatureMax) * 180f, nsegpos) * sdir;
			segpos = nsegpos;

			segments.Add(segpos);

			GameObject go = Object.Instantiate(segmentNPrefab);

			// Renderer of the circle's "Quad" child, recoloured when the ship passes that circle.
			numberCircles.Add(go.transform.Find("Quad").GetComponent<MeshRenderer>());

			go.GetComponentInChildren<TextMesh>().text = (i + 1).ToString();

			go.transform.position = nsegpos * worldRadius;
			go.transform.localScale *= numScale * worldRadius;

			go.AddComponent<FaceCamera>();

			tmpObjects.Add(go);
		}

		foreach (MeshRenderer numCirc in numberCircles) {
			numCirc.material.color = numberCircleNormalColor;
		}

		// One point per subdivision plus the final endpoint; 10 segments * 10 subdivisions + 1
		// gives 101.
		pos = new Vector3[(lsegs - 1) * splineSubdivs + 1];

		Vector3[] segnorms = new Vector3[lsegs];

		// Each point's tangent is the sum of the directions of the chords on either side of it.
		for (int i = 0; i < lsegs - 1; i++) {
			Vector3 v = (segments[i + 1] - segments[i]).normalized;
			segnorms[i] += v;
			segnorms[i + 1] += v;
		}

		for (int i = 0; i < lsegs - 1; i++) {
			segnorms[i] = segnorms[i].normalized;
		}

		for (int i = 0; i < lsegs - 1; i++) {
			Vector3 pp = segments[i];
			Vector3 np = segments[i + 1];
			float tv = (segments[i + 1] - segments[i]).magnitude;

			Vector3 cand = pp + segnorms[i] * tv * 0.5f * curving;
			Vector3 cani = np - segnorms[i + 1] * tv * 0.5f * curving;

			// u runs from 0 to (splineSubdivs - 1) / splineSubdivs, so each segment starts exactly
			// on pp and leaves np to the next segment.
			for (int j = 0; j < splineSubdivs; j++) {

				float u = j / (float) splineSubdivs;

				float au = 1f - u;

				// Bernstein form of the cubic; for example u = 0.5 gives (pp + 3 * cand + 3 * cani
				// + np) / 8.
				Vector3 r = pp*au*au*au + cand*3f*au*au*u + cani*3f*au*u*u + np*u*u*u;
				
				pos[i * splineSubdivs + j] = r;
			}
		}

		// The loop above never reaches u = 1, so the last point is set to the final circle
		// directly.
		pos[pos.Length - 1] = segments[segments.Count - 1];

		for (int i = 0; i < pos.Length; i++) {
			pos[i] *= worldRadius;
		}

		int tpos = 0;
		Vector3[] posx = new Vector3[(splineSubdivs + 1) * 2 * lsegs];
		int[] indx = new int[(lsegs - emptyPathes) * splineSubdivs * 6];

		int tind = 0;
		// With ringN 16 and 101 points, rings sit at indexes 16, 32, 48, 64, 80 and 96.
		for (int i = ringN; i < pos.Length - 1; i += ringN) {
			// Neighbour indexes for a central difference, clamped at the array ends.
			int oa = i > 0 ? i - 1 : i;
			int ob = i < pos.Length - 1 ? i + 1 : i;
			Vector3 rp = pos[i];

			GameObject tg = Object.Instantiate(ringPrefab);
			tg.transform.position = rp;
			tg.transform.LookAt(rp + pos[ob] - pos[oa]);
			tg.transform.Rotate(Vector3.Cross(pos[ob] - pos[oa], -rp).normalized, ringRotation, Space.World);
			tg.transform.localScale *= ringSize;

			tmpObjects.Add(tg);

			Ring ring = tg.AddComponent<Ring>();
			rings.Add(ring);
			// Unit tangent through the ring, used as the normal of the ring's plane in
			// LateUpdate's crossing test.
			ring.N = (pos[ob] - pos[oa]).normalized;
		}

		// Countdown to the next gap: the segment where it reaches zero is left without ribbon.
		// With a draw of 3, segments 0 to 2 are drawn, 3 is skipped, and so on; the i < lsegs - 2
		// test keeps the last segment always drawn.
		int cou = 1 + Random.Range(minEmptyPathInterval, maxEmptyPathInterval);
		for (int i = 0; i < lsegs - 1; i++) {
			cou--;
			if (cou == 0 && i < lsegs - 2) {
				cou = 1 + Random.Range(minEmptyPathInterval, maxEmptyPathInterval);
			} else {
				
				int tx = i * splineSubdivs;
				int tpos0 = tpos;
				// splineSubdivs + 1 points, so each drawn strip has its own copy of its end
				// vertices and strips are not joined across gaps.
				for (int j = tx; j < tx + splineSubdivs + 1; j++) {
					int tx0 = j > 0 ? j - 1 : j;
					int tx1 = j < pos.Length - 1 ? j + 1 : j;
					Vector3 rp = pos[j];
					// Side vector perpendicular to both the tangent and the radial direction, half
					// the ribbon width long.
					Vector3 vd = Vector3.Cross(pos[tx1] - pos[tx0], -rp).normalized * (pathThickness * worldRadius * 0.5f);
					Vector3 a = rp - vd;	//Left
					Vector3 b = rp + vd;	//Right
					
					posx[tpos++] = (a) * ringOffset;
					posx[tpos++] = (b) * ringOffset;
				}

				// Two triangles per quad between consecutive left/right vertex pairs.
				for (int j = 0; j < splineSubdivs; j++) {
					indx[tind++] = tpos0 + j * 2;
					indx[tind++] = tpos0 + j * 2 + 1;
					indx[tind++] = tpos0 + (j + 1) * 2 + 1;

					indx[tind++] = tpos0 + j * 2;
					indx[tind++] = tpos0 + (j + 1) * 2 + 1;
					indx[tind++] = tpos0 + (j + 1) * 2;
				}
			}
		}

		Mesh mesh = new Mesh();

		meshContainer.GetComponent<MeshFilter>().mesh = mesh;

		mesh.vertices = posx;
		mesh.triangles = indx;
		
		// The container is detached and aimed at the first path point so the capture test compares
		// the view against the path start.
		shipContainer.SetParent(null);
		shipContainer.LookAt(pos[0]);

		shipTransform.localEulerAngles = new Vector3(180f, 0f, 0f);

		shipCaptured = false;

		segmentIndex = 0;
	}

	/// <summary>
	/// List order matters: PlayIntro uses index 0 and PlayFollowLine uses index 1.
	/// </summary>
	void PrepareInstructions(){
		// Load Companion's Audio Instructions
		instructionsCompanion = new List<AudioClip>();
		AudioClip audioClip = vfs.Get<AudioClip>("companion_intro_help_me_rocket", true);
		instructionsCompanion.Add(audioClip);
		audioClip = vfs.Get<AudioClip>("companion_rocket_follow_the_line", true);
		instructionsCompanion.Add(audioClip);
	}

	void PrepareSoundsEffects(){		
		AudioClip audioClip = vfs.Get<AudioClip>("Sounds/ring_taked", true);
		ringTakedEffect.clip = audioClip;

		audioClip = vfs.Get<AudioClip>("Sounds/rocket_lost", true);
		rocketLostEffect.clip = audioClip;
	}
	
	void PlayIntro(){
		audioSource.clip = instructionsCompanion[0];	// companion_intro_help_me_rocket
		audioSource.Play();

        // The banner text is looked up by the clip's asset name.
        ViewManager.instance.bannerCompanion.SetDobleLineSize( DataManager.instance.GetTextActivities(audioSource.clip.name)  );
		ViewManager.instance.bannerCompanion.ShowMessage(0.0f, false);
	}

	void PlayFollowLine(){
		audioSource.clip = instructionsCompanion[1];
		audioSource.Play();
        ViewManager.instance.bannerCompanion.SetDobleLineSize( DataManager.instance.GetTextActivities(audioSource.clip.name) );
		ViewManager.instance.bannerCompanion.ShowMessage(audioSource.clip.length + 2, false);
	}

	void PlayWrong(){

		if (wrongEffect.clip){
			wrongEffect.Play();
		}

	}

	void PlayCorrect(){

		if (correctEffect.clip){
			correctEffect.Play();
			StartCoroutine(PlayCongrats(correctEffect.clip.length));
		}

	}

	// Wait for Companion to say it's 'Congrats'
	private IEnumerator PlayCongrats(float t) {
		// Waits for the correct effect to finish before the companion's congratulation.
		yield return new WaitForSeconds(t);
		ActivityManager.instance.NextCongrat();
		// The companion clip is delayed by another length of the correct effect.
		ActivityManager.instance.audioCompanion.PlayDelayed(correctEffect.clip.length);
        ViewManager.instance.bannerCompanion.SetOneLineExpresion( DataManager.instance.GetTextCompanion(ActivityManager.instance.audioCompanion.clip.name) );
        ViewManager.instance.bannerCompanion.ShowMessage(correctEffect.clip.length + 1, false);
	} 
	
	void PlayEffectRingTaked(){

		if (ringTakedEffect.clip){
			ringTakedEffect.Play();
		}

	}

	void PlayEffectRocketLost(){

		if (rocketLostEffect){
			rocketLostEffect.Play();
		}

	}
/* -----------------------------
	START BUILD SCENE
----------------------------- */

	void Awake () {
        ViewManager.instance.bannerCompanion.SetBannerWhite();

		// Keeps the screen on during play.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		ArrowIndicatorRenderer.enabled = false;	//ocultar materiales 3D
		centerRectRenderer.enabled = false;
	}

	/// <summary>
	/// Creates vfs, which BeginGame needs, so Start must run first.
	/// </summary>
	void Start () {
		ActivityManager.isGame = true;
		ActivityManager.addCoinsDirectly = true;
		ActivityManager.instance.DisplayButtonExitFirst();//que el boton en medio permita salir al inicio
		
		vfs = new VFS();

		// Without an asset bundle manager, loose asset folders are used; otherwise lookups go
		// through bundles with a per-language location first.
		if ( ABManager.GetInstance() == null ){
			vfs.AddLocation("AssetBundle/Companion/Instructions/Sounds/" + DataManager.lang + "/");
			vfs.AddLocation("AssetBundle/Space/");
			vfs.AddLocation("AssetBundle/Space/Sounds/");
		}else{
			vfs.useAB = true;
			vfs.AddLocation("/" + DataManager.lang + "/");
            vfs.AddLocation("/");
        }

		PrepareInstructions();
		PrepareSoundsEffects();
		ActivityManager.instance.PrepareCongratsCompanion();

		scoreText.gameObject.SetActive(false);	//ocultar

		ViewManager.instance.bannerCompanion.PutInTop();

		//--------------------------------
		ActivityManager.activityIntelligence = "KIN";
		ActivityManager.instance.LoadInfoIntelligenceSimulate(GetType().Name, true);
		ActivityManager.instance.InitAttemps(GetType().Name, false);
		//--------------------------------

		bgObjectsPrefabs = new GameObject[] {
			vfs.Get<GameObject>("Prefabs/space_meteor_a", true),
			vfs.Get<GameObject>("Prefabs/space_meteor_b", true),
			vfs.Get<GameObject>("Prefabs/space_planet_a", true),
			vfs.Get<GameObject>("Prefabs/space_planet_b", true),
		};

		// These objects are in tmpObjects, so the first GenPath destroys them and creates new
		// ones.
		CreateSpaceBackground();

		ActivityManager.instance.PlayTimer();

		StartCoroutine( handHint.ShowHandHint(0) );

	}
	
	/// <summary>
	/// Hides the menu, sets the progress bar to two rounds per level, builds the ship hierarchy
	/// under shipContainer and starts the first round.
	/// </summary>
	public void BeginGame() {
		buttonPlay.SetActive(false);//ocultar boton
        handHint.HideHand();
        if (!doneHintVR && UIHintVR.enabledVR) {
            uiHintVR.Show();
            doneHintVR = true;
        }

		scoreText.gameObject.SetActive(true);	// mostrar score
		ActivityManager.instance.bar.SetInfo(levels.Length * 2, false);

		ArrowIndicatorRenderer.enabled = true;
		centerRectRenderer.enabled = true;

		segmentNPrefab = Object.Instantiate(vfs.Get<GameObject>("Prefabs/NumberCircle", true));

#region GenPATH
		ringPrefab = vfs.Get<GameObject>("Prefabs/Ring", true);
#endregion GenPATH

#region BeginGame
		GameObject go = Object.Instantiate(vfs.Get<GameObject>("Prefabs/Ship", true));

		// The wrapper lets the model keep its own 90-degree pitch while shipTransform is turned
		// freely.
		GameObject parent = new GameObject("shipParent");
		go.transform.SetParent(parent.transform);
		go.transform.localPosition = new Vector3(0f,0f,0f);
		go.transform.localEulerAngles = new Vector3(90f,0f,0f);

		shipTransform = parent.transform;
		shipTransform.SetParent(shipContainer, false);

		// Places the ship on the sphere surface along the container's forward direction.
		shipTransform.localPosition = new Vector3(0f, 0f, worldRadius);
		tailGuide.localPosition = new Vector3(tailGuide.localPosition.x, tailGuide.localPosition.y, worldRadius);

		// Seeds the previous tail position before LateUpdate first uses it.
		lastTGp = tailGuide.position;
			
		shipParticles = SceneUtils.GetObject(shipTransform, "particles").GetComponent<ParticleSystem>();
		
		lmo = shipTransform.position;

#endregion BeginGame

		// End Build
		PlayIntro();	// Play companion's sound instructions.
		// Set before NewLevel, because NewLevel may clear it when the bar is finished.
		beganGame = true;

		NewLevel();
	}

	/// <summary>
	/// Scatters bgObjectsCount objects in random directions around the origin at randomised
	/// distances, each with a random orientation.
	/// </summary>
	private void CreateSpaceBackground() {
		for (int i = 0; i < bgObjectsCount; ++i) {
			GameObject tg = Object.Instantiate(bgObjectsPrefabs[i % bgObjectsPrefabs.Length]);
			// randomiza posición y rotación de los game objets
			tg.transform.position = Random.rotation * (Vector3.forward * Random.Range(bgObjectsDistance - bgObjectsVar, bgObjectsDistance + bgObjectsVar));
			tg.transform.rotation = Random.rotation;
			tg.AddComponent<BgObject>().parent = this;
			
			tmpObjects.Add(tg);
		}
	}
	
	/// <summary>
	/// Collectable ring; taken stops it from being scored twice, and N is the path tangent at the
	/// ring.
	/// </summary>
	public class Ring : MonoBehaviour {

		public bool taken = false;
		public Vector3 N;

		internal void Take() {
			taken = true; //Cambiar estado atrapado

			StartCoroutine(SceneUtils.EmissiveTo(gameObject, Color.white, 0.2f)); //cambiar color
		}

		/// <summary>
		/// Clears the emission of every child renderer immediately, which undoes Take's highlight
		/// when a round is reset.
		/// </summary>
		internal void Detake() {
			taken = false;
			foreach (Renderer r in GetComponentsInChildren<Renderer>()) {
				r.material.SetColor("_EmissionColor", Color.black);
			}
		}
	}

	/// <summary>
	/// Spins in place and orbits the world origin by rotating its position, at speeds scaled by the
	/// parent's factors.
	/// </summary>
	public class BgObject : MonoBehaviour {
		public PK3_GME_RKT parent;

		public Vector3 tvel;
		public Vector3 lvel;

		private void Start() {
			tvel = MathUtils.RandomVector3() * 180;
			lvel = MathUtils.RandomVector3() * 180;
		}

		private void Update() {
			transform.Rotate(lvel * Time.deltaTime * parent.bgRotFactor);
			transform.position = Quaternion.Euler(tvel * Time.deltaTime * parent.bgRotTFactor) * transform.position;
		}
	}

#region UPDATE
    /// <summary>
    /// Runs only after BeginGame and not while a result animation is playing. Before capture it
    /// points the arrow toward the ship. Once captured it tests ring crossings, finds how far along
    /// pos the ship has moved, and calls Wrong when the ship strays or Right when it passes the
    /// end.
    /// </summary>
    void LateUpdate() {
        if (beganGame) {

            if (shipPaused) {
                return;
            }

            if (shipCaptured) {
                // Ship movement since the last frame.
                Vector3 mo = (shipTransform.position - lmo);
                Vector3 spos = shipTransform.position;

                shipParticles.emissionRate = maxEmissionRate * Mathf.Min(1f, mo.magnitude / movRange);

                Vector3 tdirr = shipTransform.position - ldir;
                if (tdirr.sqrMagnitude > minRotMov * worldRadius) {
                    tdirr = shipTransform.worldToLocalMatrix.MultiplyVector(tdirr);
                    ldir = shipTransform.position;
                    tdirr.y = 0f;
                    tdirr = tdirr.normalized;
                }

#region newGyro
                shipTransform.localRotation = Quaternion.Lerp(targetRot, shipTransform.localRotation, Time.deltaTime * rotationMix);
#endregion newGyro
                // Tracking runs only on movement, which also keeps the divisions by Dot(mo, mo)
                // below from being zero.
                if (mo.magnitude > 0f) {

                    foreach (Ring xr in rings) {
                        if (xr.taken) {
                            continue;
                        }
                        Vector3 xrpos = xr.transform.position;
                        Vector3 xrn = xr.N;
                        // Parameter t where the move lmo to lmo + mo crosses the ring's plane; for
                        // example, starting 1 unit behind the plane and moving 2 units along N
                        // gives t = 0.5.
                        float distMul = -Vector3.Dot(lmo - xrpos, xrn) / Vector3.Dot(mo, xrn);

                        // A slack of 0.1 on each side of [0, 1] lets crossings that fall just
                        // between frames still count.
                        if (distMul >= -0.1 && distMul <= 1.1 && (lmo + mo * distMul - xrpos).sqrMagnitude < ringRadius * ringRadius) {
                            xr.Take();
                            Debug.Log(" - Ring taked");
                            PlayEffectRingTaked();
                            AddScore();

                            scoreText.text = score.ToString();
                            continue;
                        }

                        // Second check: the ship already sits inside the ring radius on the
                        // forward side of its plane.
                        if ((spos - xrpos).sqrMagnitude < ringRadius * ringRadius && Vector3.Dot(spos - xrpos, xrn) > 0f) {
                            xr.Take();
                            Debug.Log(" - Ring taked");
                            PlayEffectRingTaked();
                            AddScore();

                            scoreText.text = score.ToString();
                            continue;
                        }
                    }

                    // Walks back from segmentIndex while earlier points stay within tolerance of
                    // this frame's movement; lx0 ends on the first point that is not, or on 0.
                    int lx0 = segmentIndex;
                    for (; lx0 > 0; lx0--) {
                        Vector3 rx0pos = pos[lx0];
                        float distMul = Mathf.Clamp(Vector3.Dot(rx0pos - lmo, mo) / Vector3.Dot(mo, mo), 0f, 1f);
                        
                        if ((lmo + mo * distMul - rx0pos).sqrMagnitude > GetErr(lx0)) {
                            break;
                        }
                    }
                    // Walks forward the same way; lx1 reaching the last index means the whole
                    // remaining path was swept within tolerance.
                    int lx1 = segmentIndex;
                    for (; lx1 < pos.Length - 1; lx1++) {
                        Vector3 rx1pos = pos[lx1 + 1];
                        float distMul = Mathf.Clamp(Vector3.Dot(rx1pos - lmo, mo) / Vector3.Dot(mo, mo), 0f, 1f);

                        if ((lmo + mo * distMul - rx1pos).sqrMagnitude > GetErr(lx1)) {
                            break;
                        }
                    }

                    if (pos.Length - 1 == lx1) {    //END OF THE GAME END OF THE GAME END OF THE GAME
                        // The round is won only once the ship is past the last point along the
                        // final tangent. Until then it returns without updating lmo, so the next
                        // frame measures movement from the same earlier position.
                        if (Vector3.Dot(spos - pos[pos.Length - 1], pos[pos.Length - 1] - pos[pos.Length - 2]) > 0f) {  //check if we are too far away the strech dir
                            Right();
                        }
                        return;
                    }

                    float minDist = float.PositiveInfinity;
                    int minInd = 0;

                    // Finds the polyline segment between lx0 and lx1 that lies closest to the
                    // ship, using squared distances.
                    for (int o = lx0; o <= lx1; o++) {
                        Vector3 tv = pos[o];
                        Vector3 tn = pos[o + 1] - tv;
                        float distMul = Mathf.Clamp01(Vector3.Dot(shipTransform.position - tv, tn) / Vector3.Dot(tn, tn));
                        Vector3 point = tv + tn * distMul;
                        float distc = (point - shipTransform.position).sqrMagnitude;
                        if (distc < minDist) {
                            minDist = distc;
                            minInd = o;
                        }
                        if (distc > 1e7f) {
                            Debug.Log("error goes here");
                        }
                    }

                    if (minDist > 1e7f) {
                        Debug.Log("error goes here");
                    }

#region interpoint
                    // Both sides are squared, so with the defaults the ship may stray 2 units from
                    // the path.
                    if (minDist > GetErr(minInd)) {

                        Wrong();

                        return;
                    } else {

                        segmentIndex = minInd;
                        // Colours every circle up to segmentIndex / splineSubdivs; for example,
                        // index 37 with 10 subdivisions colours circles 1 to 4.
                        for (int ixs = 0; ixs <= segmentIndex / splineSubdivs; ixs++) {
                            numberCircles[ixs].material.color = numberCirclePassedColor;
                        }
                    }
#endregion interpoint
                }
                // The tail guide is put tailRadius from the view target toward where it was last
                // frame, then rescaled back to worldRadius in its parent's space, so the ship
                // faces its direction of travel.
                Vector3 targetPos = transform.forward * worldRadius;
                Vector3 posDif = lastTGp - targetPos;
                posDif *= tailRadius / posDif.magnitude;

                tailGuide.position = targetPos + posDif;
                tailGuide.localPosition = tailGuide.localPosition * (worldRadius / tailGuide.localPosition.magnitude);

                shipTransform.LookAt(shipTransform.position - tailGuide.position, -transform.forward);

                lmo = shipTransform.position;
            } else {

                // Cosine of the angle between the view and the ship container, since both vectors
                // are unit length.
                float facs = Vector3.Dot(shipContainer.forward, transform.forward);

                if (facs > 1f - captureAngleCos) {
                    PlayFollowLine();
                    lmo = shipTransform.position;
                    shipCaptured = true;
                    indicator.SetActive(false);
                    // Parenting with zero local rotation makes the ship follow the view from now
                    // on.
                    shipContainer.SetParent(this.transform);
                    shipContainer.localEulerAngles = Vector3.zero;
                } else {
                    indicator.SetActive(facs < 1f - indicatorAngleCos);
                    Vector3 dirr = transform.worldToLocalMatrix.MultiplyVector(shipContainer.forward);
                    // Arrow angle in the view plane; a ship directly to the right (x = 1, y = 0)
                    // gives -90 degrees.
                    indicator.transform.localEulerAngles = new Vector3(0f, 0f, Mathf.Atan2(-dirr.x, dirr.y) * 180f / Mathf.PI);
                }
            }
        }

        // Skipped while paused or on early returns, so the tail then keeps its older reference.
        lastTGp = tailGuide.position;
    }

    public void AddScore() {
		score++;
	}

    /// <summary>
    /// Squared tolerance compared against squared distances; it is the same for every index i.
    /// </summary>
    private float GetErr(int i) {
		
		float error = maxError;

		return error * error;
	}
#endregion UPDATE

#region SENDENCES
    /// <summary>
    /// Pauses tracking, pulls the ship 20% toward the origin and back, records a successful
    /// attempt, waits, then builds the next round. shipCaptured is cleared, so the player must line
    /// up with the new path start again.
    /// </summary>
    private IEnumerator RightCR() {
        Debug.Log(" - RightCR()");

		ActivityManager.instance.bar.Increase();

		PlayCorrect();

		centerRect.GetComponent<MeshRenderer>().material.color = colorRight;
        shipPaused = true;
		gyro.enabled = false;
        
        shipContainer.SetParent(null);
        shipCaptured = false;

        Vector3 p0 = shipTransform.position;
        yield return StartCoroutine(SceneUtils.MoveObject(shipTransform.gameObject, p0 * 0.8f, 0.4f));
        yield return StartCoroutine(SceneUtils.MoveObject(shipTransform.gameObject, p0, 0.4f));

        segmentIndex = 0;
        ActivityManager.instance.SetOptionInCard(true,   cards.UAC_FRKT.ToString(), "Follow", false);	//Tarjeta
		ActivityManager.instance.AddAttempt(cards.UAC_FRKT.ToString(), "Follow", true);						//Intento
		
        yield return new WaitForSeconds(1);

        NewLevel();

		gyro.enabled = true;
		centerRect.GetComponent<MeshRenderer>().material.color = colorNormal;
        shipPaused = false;
    }

    /// <summary>
    /// Pauses tracking, spins the ship through three random orientations and back, and records a
    /// failed attempt. It then keeps the same path but re-aims the container at its start and
    /// resets the rings and circles.
    /// </summary>
    private IEnumerator WrongCR() {
        Debug.Log(" - WrongCR()");

		PlayEffectRocketLost();

		PlayWrong();

		centerRect.GetComponent<MeshRenderer>().material.color = colorWrong;
        shipPaused = true;
		gyro.enabled = false;

        shipContainer.SetParent(null);
        shipCaptured = false;

        Quaternion p0 = shipTransform.rotation;

        yield return StartCoroutine(SceneUtils.RotateObject(shipTransform.gameObject, Random.rotation, 0.2f));
        yield return StartCoroutine(SceneUtils.RotateObject(shipTransform.gameObject, Random.rotation, 0.2f));
        yield return StartCoroutine(SceneUtils.RotateObject(shipTransform.gameObject, Random.rotation, 0.2f));
        yield return StartCoroutine(SceneUtils.RotateObject(shipTransform.gameObject, p0, 0.2f));
        
        segmentIndex = 0;
        ActivityManager.instance.SetOptionInCard(false,   cards.UAC_FRKT.ToString(), "Follow", false);	//Tarjeta
		ActivityManager.instance.AddAttempt(cards.UAC_FRKT.ToString(), "Follow", false);						//Intento


		// ---- ANIMATION SETUP SPACESHIP ----//
        yield return new WaitForSeconds(1);

        shipContainer.LookAt(pos[0]);

        foreach (Ring r in rings) {
            r.Detake();
        }

        foreach (MeshRenderer numCirc in numberCircles) {
            numCirc.material.color = numberCircleNormalColor;
        }

		gyro.enabled = true;
		centerRect.GetComponent<MeshRenderer>().material.color = colorNormal;
        shipPaused = false;
    }

    void Wrong() {
        Debug.LogWarning("Wrong()");
		// Undoes the points from rings taken during this failed round.
		score = lastScore;
        scoreText.text = score.ToString();
        StartCoroutine(WrongCR());
    }

    void Right() {
        Debug.LogWarning("Right()");
		StartCoroutine(RightCR());
    }

#endregion SENDENCES

/// <summary>
/// RENDERER OBJS
/// </summary>
	[Header("RENDERER OBJS")]

	public Renderer ArrowIndicatorRenderer;
	public Renderer centerRectRenderer;
///////////////////

	public OrientationMan gyro;

	/// <summary>
	/// The "shipParent" wrapper created in BeginGame, not the model itself.
	/// </summary>
	Transform shipTransform;
	ParticleSystem shipParticles;
	bool shipCaptured = false;

	private Vector3 lmo;
	private VFS vfs;

    [HideInInspector]
    public enum cards {
        UAC_FRKT
    };

    public int interpoint;

    public Transform shipContainer;	//Pivote objeto final, mantiene el componente indicator
    public GameObject indicator;	//pivote en forma de flecha
	/// <summary>
	/// Index into pos of the nearest path point reached so far; the backward and forward scans
	/// start from it.
	/// </summary>
	private int segmentIndex = 0;
    /// <summary>
    /// World-space spline points from GenPath, in path order.
    /// </summary>
    private Vector3[] pos;
    private bool shipPaused;

	/// <summary>
	/// The captured ship's local rotation is pulled toward this every frame.
	/// </summary>
	public Quaternion targetRot;

    public Color colorWrong;
    public Color colorNormal;
    public Color colorRight;
    int nextLevel = 0;

    /// <summary>
    /// Radius within which a ring counts as passed; set by GenPath.
    /// </summary>
    float ringRadius;

#region HUD
    [Header("UI")]
    public Text scoreText;
    public GameObject buttonPlay;
#endregion HUD

#region GENERAL_AUDIO
	[Header("GENERAL AUDIO")]
	public AudioSource audioSource;   //INSTRUCCIONES COMPANION
	public AudioSource correctEffect;
	public AudioSource wrongEffect;     //Wrong
    public AudioSource ringTakedEffect;
    public AudioSource rocketLostEffect;
#endregion GENERAL_AUDIO

	Vector3 lastTGp;
	bool beganGame = false;

	float cmv;
	float crv;

	[HideInInspector]
	private int score = 0;

	/// <summary>
	/// Must carry a MeshFilter, which receives the ribbon mesh built in GenPath.
	/// </summary>
	public GameObject meshContainer;
	public GameObject centerRect;

	public GameObject canvas; //boton junto flecha
} //end class
