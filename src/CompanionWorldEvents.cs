/*
 * Watches what lies beneath and around the companion each frame, acting through the shared
 * CompanionWorldCore instance. Update casts a ray one unit down and triggers a splash the first
 * time it meets a water pool. LateUpdate checks a small sphere just above the feet and acts on the
 * first collider's tag: it splashes the pool, notifies a citizen, or switches the agent to ice
 * movement and back.
 */
using UnityEngine;

public class CompanionWorldEvents : MonoBehaviour
{
    public ParticleSystem waterSplash;

    private Vector3 origin;
    private float radius = 0.6f;
    private float areaWaterDelay;

    private bool isAgentModifierActive;

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;
        if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.down), out hit, 1.0f))
        {
            // m_fallInPool is never cleared here, so this splash plays once until another script
            // resets it.
            if (hit.transform.tag == "TileWaterPool" && !CompanionWorldCore.instance.m_fallInPool) {
                // splash water effect for character.
                CompanionWorldCore.instance.m_fallInPool = true;

                Vector3 pos = transform.position;
                pos.y -= 0.2f;

                waterSplash.transform.position = pos;
                waterSplash.Play();

                string[] sounds = new string[] { "effect_splash_water_1",
                    "effect_splash_water_2"
                };

                // Random.Range with int bounds excludes the maximum, so index 0 or 1 is picked.
                CompanionWorldCore.instance.m_companionWorldAudio.PlayCompanionAudio(sounds[Random.Range(0, sounds.Length)]);
            }
        }
    }

    private void LateUpdate()
    {
        // 0.2F charactor patch pos
        origin = transform.position;
        origin.y += 0.2f;

        Collider[] colls = Physics.OverlapSphere(origin, radius);

        // With no overlap this returns before the default case, so ice settings persist until a
        // non-ice collider comes first.
        if (colls.Length < 1)
        {
            return;
        }

        // Only the first overlapping collider is considered.
        Collider hitCollider = colls[0];

        switch(hitCollider.tag)
        {
            case "TileWaterPool":
                // This limits InteractionSplash to once every three seconds.
                if(this.areaWaterDelay < Time.time)
                {
                    this.areaWaterDelay = Time.time + 3f;
                    hitCollider.SendMessage("InteractionSplash", SendMessageOptions.DontRequireReceiver);
                }
                break;
            case "Citizen":
                hitCollider.SendMessage("TouchedByCompanion", SendMessageOptions.DontRequireReceiver);
                break;
            case "TileIce":
                // The flag lets the default case restore the agent once instead of on every frame.
                isAgentModifierActive = true;

                CompanionWorldCore.instance.m_companionWorldAgent.SetAgentAcceleration(0.05f);
                CompanionWorldCore.instance.m_companionWorldAgent.SetAgentSpeed(2.0f);

                // No keep speed constant always.
                CompanionWorldCore.instance.m_companionWorldAgent.GetAgent().autoBraking = false;
                break;
            default:
                if (isAgentModifierActive)
                {
                    CompanionWorldCore.instance.m_companionWorldAgent.NormalizeAgent();
                    isAgentModifierActive = false;
                }
                break;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawSphere(origin, radius);
    }

    private void OnCollisionEnter(Collision collision)
    {
    }
}
