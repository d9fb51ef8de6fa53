/*
 * Drives an animated companion character through a stack of states: each frame Update forwards to
 * the state machine, whose top state steers the character. Public commands such as GoTo,
 * GoToFront, LookTo, RaiseHand and RaiseTrash push a state on top of the idle state, and each
 * finishing state pops itself before calling its optional callback. Walking states go through
 * follow, which detours around a circle at the camera, and move, which turns at a capped rate
 * before stepping. The idle state sidesteps when the character stands near the camera's line of
 * sight to nt. Start must run before any command, since it sets the machine's parent and anim.
 */
using System;
using UnityEngine;

public class RecyclerCompanion : MonoBehaviour {

	public delegate void TargetCallback ();

	private class CompanionState : StateMachine.State {
		public RecyclerCompanion parent;
	}

	private class CompanionStateMachine : StateMachine {
		public RecyclerCompanion parent;

		/// <summary>
		/// This hides the base method rather than overriding it, so parent is filled in only when
		/// called through a CompanionStateMachine reference, as every call in this class is.
		/// </summary>
		public void PushState (CompanionState s) {
			s.parent = this.parent;
			base.PushState (s);
		}
	}

	private class IdleState : CompanionState {
		float last_mov;

		/// <summary>
		/// buss mirrors whether the idle state is the active one: pausing or ending it marks the
		/// companion busy, and starting or resuming marks it free.
		/// </summary>
		public override void Pause () {
			parent.buss = true;
		}

		public override void Resume () {
			parent.buss = false;
		}

		public override void Start () {
			parent.buss = false;
		}

		public override void End () {
			parent.buss = true;
		}

		public override void Update () {
			var rc = parent;

			// The angle is measured at the camera between the directions to the companion and to
			// nt.
			if (rc.nt && !rc.paused_avoid) {

				var rec_dir = this.parent.transform.position - rc.camera_ob.transform.position;
				var rec_dis = rec_dir.magnitude;
				if (rec_dis > 0.0f)
					rec_dir = rec_dir / rec_dis;

				var tra_dir = rc.nt.transform.position - rc.camera_ob.transform.position;
				tra_dir = tra_dir.normalized;

				var ang = Mathf.Acos (Vector3.Dot (rec_dir, tra_dir));
				// The cone narrows with distance: with hide_angle 14 it is 14 degrees at distance
				// 0 and 7 degrees at distance 1.
				var ang_thr = rc.hide_angle / (rec_dis + 1.0f);

				if (ang < ang_thr * Mathf.PI / 180.0f) {

					// The companion must block the view for mov_wait seconds in a row before it
					// starts walking; the timer keeps growing while it walks.
					if (last_mov > rc.mov_wait) {
						rc.anim.SetBool ("walk", true);
						// This is rec_dir turned 90 degrees in the horizontal plane, and its sign
						// is flipped when it points toward nt, so the sidestep always moves away
						// from nt's side.
						Vector3 mov_dir = new Vector3 (rec_dir.z, 0, -rec_dir.x);
						float mov_not = 1.0f;
						if (Vector3.Dot (mov_dir, tra_dir) > 0)
							mov_not = -1.0f;

						rc.move (mov_dir * mov_not * rc.walk_vel * Time.deltaTime);
					}
					last_mov += Time.deltaTime;
				} else {
					last_mov = 0.0f;
					rc.anim.SetBool ("walk", false);
				}
			}
		}
	}

	private class TurnState : CompanionState {
		Vector3 target_pos;
		Action rcb;

		public TurnState (Vector3 t, Action cb = null) {
			this.rcb = cb;
			target_pos = t;
			target_pos.y = 0.0f;
		}

		public override void Start () {
		}

		public override void End () {
		}

		public override void Update () {

			var rc = this.parent;

			Vector3 start_forward = rc.transform.localToWorldMatrix.MultiplyVector (rc.forward_vector).normalized;

			Vector3 start_pos = rc.transform.position;
			start_pos.y = 0.0f;

			Vector3 target_forward = target_pos - start_pos;
			var td = target_forward.magnitude;

			if (td > 0) {
				target_forward = target_forward / td;
			}

			// Clamping keeps Acos defined when rounding pushes the dot product just past plus or
			// minus one.
			float angle = Mathf.Acos (Mathf.Clamp (Vector3.Dot (start_forward, target_forward),-1.0f,1.0f)) * 180.0f / Mathf.PI;

			if (Vector3.Cross (start_forward, target_forward).y < 0) {
				angle = -angle;
			}

			// The turn is capped at max_rot_vel degrees per second; with 4 and a 0.02 second
			// frame, that is 0.08 degrees.
			float rot_vel = rc.max_rot_vel * Time.deltaTime;

			if (Mathf.Abs (angle) > rot_vel) {
				if (angle < 0) {
					angle = -rot_vel;
				} else {
					angle = rot_vel;
				}
			}

			rc.transform.Rotate (new Vector3 (0.0f, angle, 0.0f));

			// This uses the facing from before this frame's rotation; 0.995 is about 5.7 degrees
			// of error. The state pops before the callback runs, so anything the callback pushes
			// lands on the state below.
			if (Vector3.Dot (start_forward, target_forward) > 0.995f) {
				parent.states.PopState ();
				if (rcb != null) {
					rcb ();
				}
			}
		}
	}

	private class AnimState : CompanionState {
		Action rcb;
		string trig;
		int stat;
		
		public AnimState (string trigger_name, string state_name, Action cb) {
			this.rcb = cb;
			trig = trigger_name;
			// The state name is hashed once so it can be compared with shortNameHash each frame.
			stat = Animator.StringToHash (state_name);
		}

		public override void Start () {
			parent.anim.SetTrigger (trig);
		}

		public override void End () {
		}

		public override void Update () {

			var rc = parent;

			// Before the animator has entered the named state its hash also differs. The trigger
			// check stops the state from ending before the trigger has been consumed, and the
			// transition check while the animator is still blending into the state.
			if (rc.anim.GetCurrentAnimatorStateInfo (0).shortNameHash != stat && !rc.anim.IsInTransition (0)) {
				if (!rc.anim.GetBool (trig)) {
					parent.states.PopState ();
					if (rcb != null) {
						rcb ();
					}
				}
			}
		}
	}

	private class GotoState : CompanionState {
		Vector3 target_pos;
		Action rcb;

		public GotoState (Vector3 t, Action cb = null) {
			this.rcb = cb;
			target_pos = t;
			target_pos.y = 0.0f;
		}

		public override void Start () {
			parent.anim.SetBool ("walk", true);
		}

		public override void End () {
			parent.anim.SetBool ("walk", false);
		}

		public override void Update () {

			// follow both takes this frame's step and reports arrival within distance_threshold.
			bool reached = parent.follow (target_pos);

			if (reached) {
				parent.states.PopState ();
				if (rcb != null) {
					rcb ();
				}
			}
		}
	}

	private class FollowPathState : CompanionState {
		Vector3[] target_pos;
		Action rcb;
		int i;

		public FollowPathState (Vector3[] t, Action cb = null) {
			this.rcb = cb;
			target_pos = t;
			i = 0;
		}

		/// <summary>
		/// Each GotoState pops itself before calling this, so this state is on top again when the
		/// next leg is pushed or when it pops itself.
		/// </summary>
		void reached () {
			i++;
			if (i >= target_pos.Length) {
				parent.states.PopState ();
				if (rcb != null) {
					rcb ();
				}
			} else {
				parent.states.PushState(new GotoState (target_pos[i],reached));
			}
		}

		public override void Start () {
			parent.states.PushState (new GotoState (target_pos [0], reached));
		}

		public override void End () {
		}

		/// <summary>
		/// All movement happens in the GotoState children.
		/// </summary>
		public override void Update () {}
	}

	private class RotfState : CompanionState {
		Transform target;
		Vector3 target_center;
		float dis;
		Action rcb;

		public RotfState (Transform t, float d, Action cb = null) {
			this.rcb = cb;
			target = t;
			// The orbit centre is fixed at construction, while the front point is recomputed every
			// frame.
			target_center = t.position;
			dis = d;
		}

		public override void Start () {
			parent.anim.SetBool ("walk", true);
		}

		public override void End () {
			parent.anim.SetBool ("walk", false);
		}

		public override void Update () {

			var rc = parent;

			Vector3 dx = target.localToWorldMatrix.MultiplyVector (new Vector3 (0.0f, 0.0f, 1.0f));
			Vector3 dy = target.localToWorldMatrix.MultiplyVector (new Vector3 (0.0f, 1.0f, 0.0f));
			
			dx.y = 0.0f;
			dy.y = 0.0f;

			float sx = dx.magnitude;
			float sy = dy.magnitude;

			Vector3 target_point = target.position;

			// Whichever of the target's local z or y axes has the longer horizontal projection is
			// taken as its front; a target whose z axis points straight up uses y.
			if (sx > sy) {
				target_point += dx * dis / sx;
			} else {
				target_point += dy * dis / sy;
			}

			target_point.y = 0.0f;

			Vector3 dir = rc.transform.position - target_center;
			dir.y = 0.0f;
			Vector3 target_dir = target_point - target_center;
			target_dir.y = 0.0f;

			float cos = Vector3.Dot (dir, target_dir);
			float magn = dir.magnitude;

			float angle = Mathf.Acos (cos);
			float dis_angle = angle * magn;

			if (dis_angle > rc.distance_threshold) {

				// The arc walked per frame is capped at walk_vel times deltaTime.
				dis_angle = Mathf.Min (dis_angle,rc.walk_vel* Time.deltaTime);
				angle = dis_angle / magn;

				if (Vector3.Cross (dir, target_dir).z < 0) {
					angle = -angle;
				}

				float s = Mathf.Sin (angle);
				float c = Mathf.Cos (angle);

				// This is dir rotated by angle in the horizontal plane, so moving by the
				// difference takes one step along the circle around the centre.
				Vector3 target_point2 = new Vector3 (dir.x * c - dir.z * s, 0.0f, dir.x * s + dir.z * c);

				rc.move (target_point2 - dir);

			} else {

				parent.states.PopState ();
				if (rcb != null) {
					rcb ();
				}
			}
		}
	}

	private class GotoFrontState : CompanionState {
		Transform target;
		float dis;
		Action rcb;

		public GotoFrontState (Transform t, float d, Action cb = null) {
			this.rcb = cb;
			target = t;
			dis = d;
		}

		/// <summary>
		/// The GotoState has already popped itself, so this replaces the approach state with an
		/// orbit that keeps the original callback.
		/// </summary>
		void reached () {
			parent.states.PopState ();
			parent.states.PushState(new RotfState(target,dis,rcb));
		}

		public override void Start () {
			Vector3 dir = parent.transform.position - target.position;
			dir.y = 0.0f;
			// The first goal is the point dis away from the target on the target's side facing the
			// companion.
			dir = dir.normalized * dis;

			parent.states.PushState(new GotoState(target.position + dir,reached));
		}

		public override void End () {
		}
		
		public override void Update () { }
	}

	private class GotofState : CompanionState {
		Transform target;
		float dis;
		Action rcb;

		public GotofState (Transform t, float d, Action cb = null) {
			this.rcb = cb;
			target = t;
			dis = d;
		}

		public override void Start () {

			parent.anim.SetBool ("walk", true);
		}

		public override void End () {
			parent.anim.SetBool ("walk", false);
		}

		public override void Update () {
			// The front point is recomputed every frame, so this follows a moving target.
			Vector3 dx = target.localToWorldMatrix.MultiplyVector (new Vector3 (0.0f, 0.0f, 1.0f));
			Vector3 dy = target.localToWorldMatrix.MultiplyVector (new Vector3 (0.0f, 1.0f, 0.0f));

			dx.y = 0.0f;
			dy.y = 0.0f;

			float sx = dx.magnitude;
			float sy = dy.magnitude;

			Vector3 target_point = target.position;

			if (sx > sy) {
				target_point += dx * dis / sx;
			} else {
				target_point += dy * dis / sy;
			}

			target_point.y = 0.0f;

			bool reached = parent.follow(target_point);
			if (reached) {
				parent.states.PopState ();
				if (rcb != null) {
					rcb ();
				}
			}
		}
	}

	private class WaitState : CompanionState {
        float time_raise;
		Action rech;
		
		public WaitState (float time_raise, Action rech) {
            this.time_raise = time_raise;
            this.rech = rech;
		}

        public override void Update()
        {
            // With time_raise 1 the state pops on the first frame at which a total of one second
            // or more has passed.
            time_raise -= Time.deltaTime;
            if (time_raise <= 0) {
                parent.states.PopState();
                if (rech != null)
                    rech();
            }
        }

	}

	/// <summary>
	/// Grabbed objects are parented here.
	/// </summary>
	public GameObject grab_ = null;
	/// <summary>
	/// Steps longer than this are taken even while the character is still turning.
	/// </summary>
	public float rot_dis = 1.0f;
	public float hide_angle = 14.0f;

	/// <summary>
	/// The companion counts as busy until the idle state starts.
	/// </summary>
	bool buss = true;
	public K5_LNK_RCL.Trash nt = null;
	CompanionStateMachine states = new CompanionStateMachine ();
	public bool paused_avoid = false;
	public float avoid_radius = 1.0f;
	/// <summary>
	/// Seconds the view must stay blocked before the idle state sidesteps.
	/// </summary>
	public float mov_wait = 2.5f;
	public K5_LNK_RCL par = null;
	Animator m_animator = null;
	public Vector3 forward_vector = new Vector3 (0.0f, 0.0f, 1.0f);

	public GameObject camera_ob = null;

	/// <summary>
	/// Degrees per second.
	/// </summary>
	public float max_rot_vel = 4.0f;

	float prev_lvel = 0.0f;
	/// <summary>
	/// Units per second; move also sets the animator speed to twice this value.
	/// </summary>
	public float walk_vel = 0;

	public float time_raise = 1.0f;


	/// <summary>
	/// Horizontal distance at which a goal counts as reached.
	/// </summary>
	public float distance_threshold = 0.15f;

	private void Awake () {
		m_animator = GetComponent<Animator> ();
	}

	public void GrabObject(GameObject o) {
		// The object snaps to the grab point's origin.
		o.transform.SetParent (grab_.transform);
		o.transform.localPosition = Vector3.zero;
	}

	public void ReleaseObject(GameObject o) {
		o.transform.SetParent (null);
	}


	Animator anim;


	void move(Vector3 rg) {

		// With walk_vel 0.5 the animator plays at normal speed.
		m_animator.speed = walk_vel * 2.0f;

		Vector3 start_forward = transform.localToWorldMatrix.MultiplyVector (forward_vector).normalized;

		Vector3 target_forward = rg;
		var td = rg.magnitude;

		if (td > 0) {
			target_forward = target_forward.normalized;
		}

		float angle = Mathf.Acos (Mathf.Clamp (Vector3.Dot (start_forward, target_forward),-1.0f,1.0f)) * 180.0f / Mathf.PI;

		if (Vector3.Cross (start_forward, target_forward).y < 0) {
			angle = -angle;
		}

		float rot_vel = max_rot_vel * Time.deltaTime;

		if (Mathf.Abs (angle) > rot_vel) {
			if (angle < 0) {
				angle = -rot_vel;
			} else {
				angle = rot_vel;
			}
		}

		transform.Rotate (new Vector3 (0.0f,angle,0.0f));

		// angle is the clamped per-frame turn, so whenever max_rot_vel times deltaTime is under 1
		// degree, the step is always taken.
		if (Mathf.Abs (angle) < 1f || td > rot_dis) {
			transform.position = transform.position + rg;
		}
	}

	/// <summary>
	/// Solves the quadratic for the points where p plus t times v meets the sphere; t is in units
	/// of the length of ray_v, and when the discriminant is negative, false is returned with both
	/// times zero.
	/// </summary>
	bool raySphere(Vector3 ray_p,Vector3 ray_v,Vector3 s_o,float s_r, out Vector2 t) {
		var sr_2 = s_r * s_r;
		var rv_2 = Vector3.Dot (ray_v, ray_v);

		float b = 2.0f * Vector3.Dot (ray_v, ray_p - s_o);
		float c = Vector3.Dot (ray_p - s_o, ray_p - s_o) - sr_2;
		float des = b * b - 4.0f * rv_2 * c;

		if (des < 0) {
			t = new Vector2 (0, 0);
			return false;
		}

		des = Mathf.Sqrt (des);

		// Since rv_2 is positive for a nonzero ray, x holds the nearer root.
		t = new Vector2 ((-b - des) / (2.0f * rv_2),(-b + des) / (2.0f * rv_2));

		return true;

	}

	bool follow(Vector3 target_pos) {
		Vector3 start_pos = transform.position;
		start_pos.y = 0.0f;

		Vector3 rec_target_dir = target_pos - start_pos;
		var rec_target_len = rec_target_dir.magnitude;
		if (rec_target_len > 0.0f) {
			rec_target_dir = rec_target_dir.normalized;
			// The step is capped at walk_vel times deltaTime: with 1 and 0.02 and a target 5 away
			// it is 0.02, while with a target 0.01 away it is 0.01.
			rec_target_dir = rec_target_dir * Mathf.Min (walk_vel * Time.deltaTime, rec_target_len);
		}

		Vector3 rec_target_pos = start_pos + rec_target_dir;
		Vector3 cam_pos = camera_ob.transform.position;
		cam_pos.y = 0.0f;

		Vector3 rec_target_p = rec_target_pos - cam_pos;

		// The detour is considered only when the step position and the target lie at more than 90
		// degrees from each other as seen from the camera.
		if (Vector3.Dot (target_pos - cam_pos, rec_target_p) < 0) {
			Vector3 ta_td = target_pos - start_pos;
			Vector2 inter_times = new Vector2 (0.0f, 0.0f);

			// x in [0,1) means the straight path from the current position to the target enters
			// the avoid circle before reaching the target.
			if (raySphere (start_pos, ta_td, cam_pos, avoid_radius, out inter_times) && inter_times.x >= 0 && inter_times.x < 1.0f) {

				var rec_cam = start_pos - cam_pos;
				// This is perpendicular to the camera-to-companion direction, so the detour goes
				// around the camera instead of through it.
				Vector3 escape_point = new Vector3 (-rec_cam.z, rec_cam.y, rec_cam.x);

				escape_point = escape_point.normalized * rec_target_dir.magnitude;
				// The sign is chosen to keep the detour closest to the intended step.
				if (Vector3.Dot (escape_point, rec_target_dir) < 0)
					escape_point = -escape_point;

				rec_target_pos = start_pos + escape_point;

			}

		}
		rec_target_dir = rec_target_pos - start_pos;


		move (rec_target_dir);


		// Arrival is checked after this frame's move.
		start_pos = transform.position;
		start_pos.y = 0.0f;
		rec_target_dir = target_pos - start_pos;

		if (rec_target_dir.magnitude > distance_threshold)
			return false;
		return true;

	}

	// Update is called once per frame
	void Update () {
		// Only the top state's Update is called each frame.
		states.Update ();
	}



	void Start () {
		// parent must be set before the first push, because PushState copies it into each state.
		states.parent = this;
		anim = GetComponent<Animator> ();

		states.PushState(new IdleState ());
	}

	public void RaiseHand(Action rech = null) {
		states.PushState (new AnimState ("raise_hand","raise",rech));
	}

	public bool isBussy() {
		return buss;
	}

    public void RaiseTrash(Action rech = null)
    {
        anim.SetTrigger("reach");
        // Completion is timed by time_raise instead of by watching the animator, unlike RaiseHand.
        states.PushState(new WaitState(time_raise, rech));
    }

	public void GoTo(Vector3 p, Action rech = null) {
		states.PushState (new GotoState (p,rech));
	}

	public void GoToFront(Transform p, float d, Action rech = null) {
		// GotofState follows the target's current front point each frame.
		states.PushState (new GotofState (p,d,rech));
	}

	public void LookTo(Vector3 p, Action rech = null) {
		states.PushState (new TurnState (p, rech));
	}
}
