/*
 * Wraps a NavMeshAgent for the companion, and Update adds one lazily when none is held.
 * SetAgentDestination queues destinations, which Update then issues on a later frame or after a
 * delay. Meanwhile ignoreUserInput is set, and an optional callback object receives a "Done"
 * message on arrival. Update also switches walk and idle animations through CompanionWorldCore,
 * and the enable and disable methods turn navigation off around teleports and camera sequences.
 */
using UnityEngine;
using UnityEngine.AI;

public class CompanionWorldAgent : MonoBehaviour {
	
	private NavMeshAgent m_agent;

	public enum AGENT_FLOOR {
		Land,
		Water,
		Lava,
		Clouds,
		Boat
	}

	public AGENT_FLOOR agentFloor;

	// When i have to ignore the user input
	[HideInInspector]
	public bool ignoreUserInput;

	/// <summary>
	/// Receives "Done" once, when the agent has stopped with no path pending, and is then cleared.
	/// </summary>
	GameObject callbackGameObject;

	[HideInInspector]
	public float agentInitialSpeed;
	[HideInInspector]
	public float agentInitialAcceleration;

	private Vector3 myAgentDestination;
	/// <summary>
	/// Hands a queued destination to Update, which calls SetDestination only once the agent is on
	/// the NavMesh.
	/// </summary>
	private bool startNewPath;
	private Vector3 pos;
	void Awake(){

	}

	#region CompanionWorldAgent
	void Start(){
		
	}

	void Update(){
		if (m_agent != null) {
			if (m_agent.isActiveAndEnabled && m_agent.isOnNavMesh) {
				if (m_agent.remainingDistance > m_agent.stoppingDistance) {
					// Animation speed follows the agent's desired speed: at 3 units per second it
					// plays at 6.
					CompanionWorldCore.instance.m_companionBehavior.SetAnimationSpeed (m_agent.desiredVelocity.magnitude * 2);
					CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("walk");
				} else {
					CompanionWorldCore.instance.m_companionBehavior.SetAnimationSpeed (1);
					CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("idle");
					// Arrival counts only when nothing is queued, being computed or waiting on
					// Invoke, so a delayed destination does not fire the callback or release input
					// early.
					bool pathStillPending = startNewPath || m_agent.pathPending || IsInvoking ("SetAgentDestinationDelayed");
					if (ignoreUserInput && !pathStillPending)
						ignoreUserInput = false;
					if (callbackGameObject != null && !pathStillPending) {
						callbackGameObject.SendMessage ("Done", SendMessageOptions.DontRequireReceiver);
						callbackGameObject = null;
					}
				}
				if (startNewPath) {
					if (m_agent.isOnNavMesh) {
						startNewPath = false;
						m_agent.SetDestination (myAgentDestination);

					}			
				}
			}
		} else {
			
			AddNavMeshAgent ();
		}
	}

	float timeoutToFindTileStartPosition;
	public void SetPositionCompanion(){
		if (CompanionWorldCore.instance.m_loadWord.debugLoadWorld != WorldConstants.WORLD.None) {
			return;
		}
		Debug.Log ("<world><ai> >> SetPositionCompanion()");
		// The agent is disabled during the move so that it does not hold the companion at its old
		// position.
		DisableAgent ();
		GameObject startTile = null;
		while (startTile == null) {
			startTile = GameObject.FindGameObjectWithTag ("LTBPOS");
			timeoutToFindTileStartPosition += Time.deltaTime;
			// Gives up once the accumulated time exceeds three, and re-enables the agent where it
			// is.
			if (timeoutToFindTileStartPosition > 3) {
				break;
			}
		}

		if (startTile == null) {
			EnableAgent ();
			return;
		}
		pos = startTile.transform.position;
		// Example: a tile at z 10 puts the companion at z 10.6, or at 7.6 when the AR world is
		// active.
		pos.z += 0.6f;
		if (ViewManager.instance.arWorldActive) {
			pos.z -= 3;
		}
		transform.position = pos;
		EnableAgent ();
	}

	public void AddNavMeshAgent(){
		var agent = gameObject.GetComponent <NavMeshAgent> ();
		if (agent == null) {
			m_agent = gameObject.AddComponent<NavMeshAgent> ();
			// Uses the agent type of the first NavMesh settings entry.
			m_agent.agentTypeID = NavMesh.GetSettingsByIndex(0).agentTypeID;
			m_agent.speed = 3f;
			m_agent.angularSpeed = 360;
			m_agent.acceleration = 30;
			agentInitialSpeed = m_agent.speed;
			agentInitialAcceleration = m_agent.acceleration;
			Debug.Log ("<world><ai> - AddNavMeshAgent() - DONE");
		} else {
			Debug.Log ("<world><ai> - AddNavMeshAgent() - ALREADY HAS");
			m_agent = agent;
		}
	}

	public void MoveAgent(Vector3 location){
		if (m_agent != null) {
			if (m_agent.isActiveAndEnabled && m_agent.isOnNavMesh) {
				m_agent.isStopped = false;
				m_agent.SetDestination (location);
				CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("walk");
			} else {
				Debug.LogError ("m_agent NULL");
			}
		}
	}

	public void StopAgent(){
		if (m_agent != null) {
			// Targeting its own position makes the remaining distance zero, so Update takes the
			// idle branch.
			m_agent.SetDestination (m_agent.transform.position);
			m_agent.isStopped = true;
		}
	}

	public void SetAgentDestination(Vector3 position, GameObject callback = null, float delayTime = 0){
		if (m_agent == null)
			AddNavMeshAgent ();
		if (!m_agent.enabled)
			m_agent.enabled = true;
		if (m_agent.isActiveAndEnabled) {
			ignoreUserInput = true;
			myAgentDestination = position;
			callbackGameObject = callback;
			// A positive delay queues the path through Invoke; otherwise Update issues it on the
			// next frame. In both cases input stays ignored until arrival.
			if (delayTime > 0) {
				Invoke ("SetAgentDestinationDelayed", delayTime);
			} else {
				startNewPath = true;
			}

		}
	}

	void SetAgentDestinationDelayed(){
		startNewPath = true;
	}

	public void SetAgentSpeed(float multiplier = 1){
		if (m_agent != null) {
			// Example: a multiplier of 1.5 on the default speed of 3 gives 4.5.
			m_agent.speed = agentInitialSpeed * multiplier;
		}
	}

	public void SetAgentAcceleration(float multiplier = 1){
		if (m_agent != null) {
			m_agent.acceleration = agentInitialAcceleration * multiplier;
		}
	}

	public bool AgentEnabled(){
		return m_agent.enabled;
		
	}

	public void EnableAgent(){
		Debug.Log ("<world><ai> - EnableAgent() " + gameObject.name);
		if (m_agent != null) {
			m_agent.enabled = true;
		}
	}

	public void NormalizeAgent(){
		m_agent.speed = agentInitialSpeed;
		m_agent.acceleration = agentInitialAcceleration;
		m_agent.autoBraking = true;
	}

	public void DisableAgent(){
		if (m_agent != null && m_agent.isActiveAndEnabled) {
			m_agent.enabled = false;
			CompanionWorldCore.instance.m_companionWorldAnimation.Animate ("idle");
		}
	}

	public NavMeshAgent GetAgent(){
		return m_agent;
	}

	public void SetAgentFloor(AGENT_FLOOR af){
		agentFloor = af;
	}
	#endregion
}
