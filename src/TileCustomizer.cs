/*
 * Customizer booth: the companion walks in, is hidden while the booth's materials flash through a
 * colour cycle, then reappears with random accessories and walks out the opposite side. Update
 * scrolls the door texture every frame and, until entry starts, casts rays forward and backward
 * looking for the companion. Enter records which side it came from and sends the agent to the
 * booth; Done hides the companion and runs AnimateCustomizer, which sends it out and re-enables
 * hints three seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileCustomizer : MonoBehaviour
{
    [Header("Customizer Settings")]
    public float distanceToCompanion = 0.2f;

    [Header("Frame Animation Settings")]
    public MeshRenderer meshAnimationFrames;
    [Range(1, 60)]
    public float animationFPS = 1;
    int animationLoopCycles = 22;
    public Color32[] colorSprectrumAnimation;

    [Header("Door Animation Settings")]
    public MeshRenderer meshDoor;
    [Range(-5, 5)]
    public float doorTextureSpeed = 0.5f;

    bool isEntering;

    Animator animatorComponent;

    private void Awake()
    {
        animatorComponent = GetComponent<Animator>();
    }

    bool isFaceFront;

    void Update()
    {
        // The offset grows with time; for example, a speed of 0.5 at t = 4 s gives a y offset of
        // 2.
        meshDoor.material.SetTextureOffset("_MainTex", new Vector2(0, Time.time * doorTextureSpeed));

        if (isEntering) return;

        RaycastHit hit;

        // The backward ray is cast only when the forward ray hits nothing, so a forward hit on a
        // non-companion skips the back check that frame.
        if (Physics.Raycast(transform.position, transform.forward, out hit, distanceToCompanion))
        {
            if (hit.transform.CompareTag("COMPANION")) Enter(true);
        }
        else if (Physics.Raycast(transform.position, -transform.forward, out hit, distanceToCompanion))
        {
            if (hit.transform.CompareTag("COMPANION")) Enter(false);
        }

        Debug.DrawRay(transform.position, -transform.forward * distanceToCompanion, Color.red);
        Debug.DrawRay(transform.position, transform.forward * distanceToCompanion, Color.yellow);
    }

    void Enter(bool fromFront = false)
    {
        HintSystemManager.instance.Enable(false);
        DataManager.instance.LogEvent("child", "tile_used", "tile_customizer", 1);

        isFaceFront = fromFront;

        Vector3 newPosition = transform.position;
        // The agent is sent to a point 0.5 units below the booth's pivot.
        newPosition.y -= 0.5f;
        isEntering = true;

        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(newPosition, this.gameObject);
    }

    public void Done()
    {
        CompanionWorldCore.instance.m_companionWorldAgent.DisableAgent();
        CompanionWorldCore.instance.Hide();

        StartCoroutine("AnimateCustomizer");
    }

    IEnumerator AnimateCustomizer()
    {
        HandlerResources.instance.PlayEffect(EFFECT.Customizer);

        yield return new WaitForSeconds(0.5f);

        Material[] materials = meshAnimationFrames.materials;

        Color originalPrevColor = Color.black;

        int color = 0;
        int totalColors = colorSprectrumAnimation.Length;

        if (totalColors > 0)
        {
            // Each of the 22 cycles steps through every material in turn, showing one colour for
            // 1/animationFPS seconds and then restoring it; with 3 materials at 1 FPS that takes
            // 66 s. The colour index advances per material and wraps at the end.
            for (int frame = 0; frame < animationLoopCycles; frame++)
            {
                foreach (Material mat in materials)
                {
                    originalPrevColor = mat.color;

                    mat.color = colorSprectrumAnimation[color];
                    
                    // animationFPS is a float, so this is float division; 4 FPS gives 0.25 s.
                    yield return new WaitForSeconds(1/animationFPS);

                    mat.color = originalPrevColor;

                    color = color < totalColors - 1 ? color + 1 : 0;
                }
            }
        }

        CompanionWorldCore.instance.Show();

        SetRandomAccessoriesToCompanion();

        // Exits on the side opposite the entry: a companion detected in front leaves one unit
        // behind the booth, and the reverse.
        Vector3 newPosition = isFaceFront ? transform.position - transform.forward : transform.position + transform.forward;
        newPosition.y -= 0.5f;

        CompanionWorldCore.instance.m_companionWorldAgent.SetAgentDestination(newPosition, null);

        yield return new WaitForSeconds(3.0f);

        isEntering = false;
        HintSystemManager.instance.Enable(true);
    }

    public void SetRandomAccessoriesToCompanion()
    {
        // Accessories are randomised only when an avatar profile exists.
        if (CompanionWorldCore.instance.transform.gameObject != null && CompanionWorldCore.instance.m_avatarProfile != null) CompanionWorldCore.instance.m_avatarProfile.RandomAvatar();
    }
}
