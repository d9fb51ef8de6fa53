/*
 * Simulates soft jiggling bones with position-based dynamics. Start gathers every MultiJiggleBone
 * under this object depth first, records each bone's rest offset from the root and a weight, and
 * builds distance links from tail and attatch references. FixedUpdate predicts positions, pulls
 * them toward their rest offsets and enforces link lengths over several iterations. It then
 * derives velocities and optionally drives an AudioSource from the average deflection. LateUpdate
 * copies the results onto the bone transforms, and all arrays share the bone index set in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MultiJiggleBones :MonoBehaviour{
	/// <summary>
	/// Fixed factors cycled by bone index to vary the per-bone weights.
	/// </summary>
	public static float[] randVars = new float[11]{
		0.0f, 1.0f, 0.2f, 0.8f, 0.34f, 0.99f, 0.2f, 0.954234f, 0.31234315f, 0.888343f, 0.03493f
	};
	
    public float massVar = 0.2f;
    public float stiffness = 0.2f;
    public float damping = 0.0001f;
	public int iterations = 8;
	public float noiseFactor = 0.003f;
	public float soundPitchFactor = 1;
	public float soundVolumeFactor = 1;
	
    MultiJiggleBone[] bones;
    /// <summary>
    /// X holds simulated positions, P the positions predicted within a step, V velocities, T rest
    /// offsets from the root and w the weights. All are indexed by MultiJiggleBone.index.
    /// </summary>
    Vector3[] X;
    Vector3[] P;
    Vector3[] V;
    Vector3[] T;
    float[] ps;
    float[] w;
    float dampedPitch = 1.0f;
	public float pitchDamping = 0.1f;
	public float maxPitchDerivative = 1.0f;
    public AudioSource rubberBase;
    
    /// <summary>
    /// Preorder walk, so a parent bone always precedes its children in the list.
    /// </summary>
    void CollectJiggleBones(Transform o, List<MultiJiggleBone> bones) {
		
		var b = o.GetComponent<MultiJiggleBone>();
		if (b != null) {
			bones.Add(b);
		}
		for (int ci = 0; ci < o.childCount; ci++) {
			CollectJiggleBones(o.GetChild(ci), bones);
		}
    }
    
    void Start() {
		
		List<MultiJiggleBone> bonesList = new List<MultiJiggleBone>();
		CollectJiggleBones(this.transform, bonesList);
		bones = bonesList.ToArray();
		
        X = new Vector3[bones.Length];
        P = new Vector3[bones.Length];
        V = new Vector3[bones.Length];
        T = new Vector3[bones.Length];
        w = new float[bones.Length];
        px = transform.position;
        
        int count = 0;
        foreach (var b in bones)
        {
            // The first bone child found becomes its parent's tail unless a tail is already set,
            // which chains bones into links.
            if (b.transform.parent != null && b.transform.parent.GetComponent<MultiJiggleBone>() != null 
                && b.transform.parent.GetComponent<MultiJiggleBone>().tail == null)
                b.transform.parent.GetComponent<MultiJiggleBone>().tail = b;
        }
        foreach (var b in bones) {
			X[count] = b.transform.position;
			V[count] = Vector3.zero;
			T[count] = X[count] - transform.position;
			// Heavier bones get a smaller w and move less. For example, massVar 0.2 with factor 1
			// gives w = 1/1.2 ≈ 0.83.
			w[count] = 1.0f/(1.0f+massVar * randVars[count % randVars.Length]);
			b.index = count;
			++count;
		}

		var links = new List<Link>();
		foreach (var b in bones) {
			if (b.tail != null)
				links.Add(new Link(b.index, b.tail.index, (b.transform.position - b.tail.transform.position).magnitude, 1));
			foreach (var attatch in b.attatch) {
				links.Add(new Link(b.index, attatch.index, (b.transform.position - attatch.transform.position).magnitude, 1));
			}
		}
		this.links = links.ToArray();
    }

	Link[] links;


	Vector3 px, pv;
	
    void FixedUpdate() {
		// Update bone particles position after velocity and noise
		for (int i = 0; i < X.Length; ++i) {
			V[i] = V[i] * (1f-damping);
			// A random rotation of the x unit vector gives a random direction of length
			// noiseFactor.
			P[i] = X[i] + V[i] * Time.fixedDeltaTime
				+ UnityEngine.Random.rotationUniform * new Vector3(1,0,0) * noiseFactor;
		}
		
		// Update base position after velocity
		
		var npx = px + pv * Time.fixedDeltaTime;
		pv *= 1f-damping;

		// Apply stiffness itereatively
		float s = 1f-Mathf.Pow(1-stiffness, 1f/iterations);
		// The base point moves a stiffness fraction toward the transform each step, and pv becomes
		// its resulting velocity.
		npx += (this.transform.position - npx) * stiffness;
		
		pv = (npx - px) / Time.fixedDeltaTime;
		px = npx;
		
		// s is the per-iteration share chosen so the compounded pulls reach stiffness. For
		// stiffness 0.2 and 8 iterations, s ≈ 0.0275 and 1-(1-0.0275)^8 ≈ 0.2, before weighting by
		// w.
		for (int it = 0; it < iterations; ++it) {
			for (int i = 0; i < X.Length; ++i) {
				P[i] += (T[i] + this.transform.position - P[i]) * s * w[i];
			}
			foreach (var link in links) {
				// Moves each linked pair toward rest length l, splitting the correction by weight.
				// For example, l=1, m=1.2 and k=1 bring the pair 0.2 closer, with a taking
				// w[a]/(w[a]+w[b]) of that.
				var v = P[link.a] - P[link.b];
				var m = v.magnitude;
				var totalw = w[link.a] + w[link.b];
				v = link.k * v*(link.l-m)/m;
				P[link.a] += v*w[link.a]/totalw;
				P[link.b] += -v*w[link.b]/totalw;
			}
		}
		
		if (rubberBase != null) {
			float a = 0;
			for (int i = 0; i < X.Length; ++i) {
				// Average distance of the bones from their rest places.
				a += (T[i] + this.transform.position - P[i]).magnitude;
			}
			a /= X.Length;
			
			float ma = 0;
			for (int i = 0; i < X.Length; ++i) {
				ma += (X[i] - P[i]).magnitude;
			}
			ma /= X.Length;
			
			var delta = (a - dampedPitch);
			// Caps how much dampedPitch changes per step. Inside FixedUpdate, Time.deltaTime
			// equals the fixed step, so maxPitchDerivative 1 with a 0.02 step allows 0.02 per
			// step.
			if (Mathf.Abs(delta) > maxPitchDerivative * Time.deltaTime) delta *= maxPitchDerivative * Time.deltaTime / Mathf.Abs(delta);
			dampedPitch += delta;
			rubberBase.pitch = pitchBase + dampedPitch * soundPitchFactor;
			// Volume follows the damped deflection and is capped at 1.
			rubberBase.volume = Mathf.Min(1.0f, dampedPitch * soundVolumeFactor);
		}
		for (int i = 0; i < X.Length; ++i) {
			// Velocity is taken from how far the constraints actually moved each bone, so the
			// corrections carry into the next step.
			V[i] = (P[i] - X[i])/Time.fixedDeltaTime;
			X[i] = P[i];
		}
	}
	
	public float pitchBase = 0.7f;
	public float maxPitch = 1.5f;

	void LateUpdate() {
		for (int i = 0; i < X.Length; ++i) {
			// Writes only positions; the bone rotations are left as they are.
			bones[i].transform.position = X[i];
		}
	}

    /// <summary>
    /// Distance constraint between bones a and b with rest length l and strength k. Start always
    /// uses k = 1.
    /// </summary>
    public struct Link{
    	public int a, b;
    	public float l, k;
    	public Link(int index1, int index2, float magnitude, float K) { a = index1; b = index2; l = magnitude; k = K;}
    }

}
