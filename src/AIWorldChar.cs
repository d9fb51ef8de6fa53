/*
 * Moves a NavMesh character and pauses it when the companion touches it. The agent is disabled in
 * Awake and enabled only by Init, so LateUpdate acts only after Init has run and the agent is on a
 * NavMesh. Random characters roam to points around the world origin. The others alternate between
 * their spawn point and spots near it, or hold a fixed animation. TouchedByCompanion stops the
 * agent for two seconds, and AINPC reads touchedByCompanion during that time to decide whether to
 * speak.
 */
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(AudioSource))]
public class AIWorldChar : MonoBehaviour
{
    public bool isRandom;
    public string fixedAnimation = "";

    public Vector3 startPositionInWorld;

    [Range(0, 360)]
    public int startRotationInWorld;
   
    [HideInInspector]
    public bool touchedByCompanion = false;

    Animator m_animator;
    AudioSource m_audiosource;
    AINPC m_aiNPC;
    NavMeshAgent m_agent;
    float touchedByCompanionTime;
    float randomTimeDelay;
    Vector3 randomDestination;
    bool goBackToRespawnPoint;
    float timeBeforeAnotherInteraction;

    private void Awake()
    {
        m_agent = GetComponent<NavMeshAgent>();
        m_animator = GetComponent<Animator>();
        m_audiosource = GetComponent<AudioSource>();
        m_aiNPC = GetComponent<AINPC>();
        m_agent.enabled = false;
    }

    /// <summary>
    /// While touched, the character faces the companion and resumes once the two-second window
    /// ends. Random characters pick a new destination when their timer expires or their path is
    /// gone. Non-random characters without a fixed animation call GoNear on their timer. The walk
    /// or stop trigger follows whether the agent is still beyond its stopping distance.
    /// </summary>
    private void LateUpdate()
    {
        if (m_agent.isActiveAndEnabled && m_agent.isOnNavMesh)
        {
            if (touchedByCompanion)
            {
                LookAtAxis(CompanionWorldCore.instance.transform.position);
                if (touchedByCompanionTime < Time.time)
                {
                    touchedByCompanion = false;
                    m_agent.isStopped = false;
                }
            }
            else
            {
                if (isRandom)
                {
                    if (randomTimeDelay < Time.time)
                    {
                        this.GoAway();
                        return;
                    }

                    Anim(m_agent.remainingDistance > m_agent.stoppingDistance ? "walk" : "stop");

                    if (!m_agent.hasPath && !m_agent.pathPending)
                    {
                        this.GoAway();
                    }
                }
                else
                {
                    if (fixedAnimation == "")
                    {
                        if (randomTimeDelay < Time.time)
                        {
                            this.GoNear();
                            return;
                        }

                        Anim(m_agent.remainingDistance > m_agent.stoppingDistance ? "walk" : "stop");
                    }
                    else
                    {
                        // The fixed animation trigger is set again every frame.
                        Anim(fixedAnimation);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fixed characters are moved to their start position, while random ones stay where they were
    /// placed. Every character gets the start rotation about Y and a speed between 1 and 2.
    /// </summary>
    public void Init()
    {
        if (!isRandom)
        {
            this.transform.position = this.startPositionInWorld;
        }

        this.transform.rotation = Quaternion.Euler(0, startRotationInWorld, 0);

        m_agent.acceleration = 360;
        m_agent.angularSpeed = 360;
        m_agent.speed = Random.Range(1f, 2f);
        m_agent.avoidancePriority = 10;
        m_agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
        m_agent.enabled = true;
    }

    /// <summary>
    /// Random.Range with ints excludes the maximum, so destinations have x and z in -20..19 and y
    /// in -3..2, in world coordinates.
    /// </summary>
    public void GoAway()
    {
        randomDestination = new Vector3(Random.Range(-20, 20),
                                        Random.Range(-3, 3),
                                        Random.Range(-20, 20));
        m_agent.SetDestination(randomDestination);
        SetRandomTime();
    }

    public void GoNear()
    {
        // The first call goes to a random point within -3..2 of the spawn on x and z; the next
        // returns to the spawn itself, alternating from then on.
        randomDestination = goBackToRespawnPoint ? startPositionInWorld : new Vector3(Random.Range(-3, 3) + startPositionInWorld.x,
                                                                                      startPositionInWorld.y,
                                                                                      Random.Range(-3, 3) + startPositionInWorld.z);

        m_agent.SetDestination(randomDestination);
        SetRandomTime();
        goBackToRespawnPoint = !goBackToRespawnPoint;
    }

    void SetRandomTime()
    {
        // The integer Range gives 5 to 9 whole seconds from now.
        randomTimeDelay = Time.time + 5 + Random.Range(0, 5);
    }

    public void Anim(string a)
    {
        // Walking plays faster for faster agents; for example, speed 1.5 gives animator speed 4.5.
        // "idle" has no trigger of its own and is sent as "stop".
        if (a == "walk" || a == "run")
            m_animator.speed = m_agent.speed * 3f;
        else
            m_animator.speed = 1;

        a = (a == "idle") ? "stop" : a;

        m_animator.SetTrigger(a);
    }

    public void TouchedByCompanion()
    {
        // Touches within 10 s of the last accepted one are ignored; an accepted touch stops the
        // agent for 2 s.
        if (timeBeforeAnotherInteraction > Time.time)
            return;

        Anim("stop");
        touchedByCompanionTime = Time.time + 2f;
        touchedByCompanion = true;
        m_agent.isStopped = true;

        timeBeforeAnotherInteraction = Time.time + 10f;

    }

    void LookAtAxis(Vector3 pos)
    {
        // Flattening the target height keeps the character upright and turning only around Y.
        pos.y = transform.position.y;
        transform.LookAt(pos);
    }
}
