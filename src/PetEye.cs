/*
 * Drives blinking on the eye Animator. Init tints every eyelid material and schedules the first
 * blink 2 s later. Update then fires "blink" at random intervals, and the "close" bool set by
 * CloseEyes suspends blinking until OpenEyes clears it.
 */
using UnityEngine;

public class PetEye : MonoBehaviour
{
    public MeshRenderer[] eyeLids;
    private Animator m_animator;
    private float timeToBlink;

    void Awake()
    {
        m_animator = GetComponent<Animator>();
    }
    public void Init(Color eyeLidColor)
    {
        timeToBlink = Time.time + 2;
        foreach (var eye in eyeLids)
        {
            eye.material.color = eyeLidColor;
        }
    }

    void Update()
    {
        if (m_animator.GetBool("close")) { return; }
        if (timeToBlink< Time.time)
        {
            m_animator.SetTrigger("blink");
            // Random.Range with ints excludes the upper bound, so the next blink comes 2, 3, 4 or
            // 5 seconds later.
            timeToBlink = Time.time + Random.Range(2, 6);
        }
    }
    public void CloseEyes()
    {
        if (m_animator.GetBool("close") == false)
        {
            m_animator.SetBool("close",true);
        }
    }

    public void OpenEyes()
    {
        if (m_animator.GetBool("close") == true)
        {
            m_animator.SetBool("close", false);
        }
    }
}
