/*
 * Drives a companion character through its Animator, its Speak component and its eyes. The
 * animation methods set an Animator trigger or bool, and most of them ease the pupils back to
 * normal size, while SetShaking narrows them instead. The eye setup collects the EyeLook children
 * and their pupil materials in Start, or earlier if LookTo is called first. LookTo aims every eye
 * at a transform, or at a point through a shared helper object.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Speak))]
public class CompanionBehavior : MonoBehaviour
{
    Animator animator;
    Speak speak;
    EyeLook[] eyes;
    [HideInInspector]
    public Transform _transform;
    System.Collections.Generic.List<Material> eyePupils = new System.Collections.Generic.List<Material>();
    public BodyRotations bodyRotations;
    GameObject targetToLook;
    bool eyesInitialized;

    private void Awake()
    {
        animator = GetComponent<Animator>();
        speak = GetComponent<Speak>();
        _transform = GetComponent<Transform>();
        // Helper object that LookTo(Vector3) moves to the requested point, because the eyes follow
        // a transform.
        targetToLook = new GameObject("targetToLook");
    }
    private void Start()
    {
        InitValues();
    }
    private void InitValues()
    {
        InitEyes();
    }
    void InitEyes()
    {
        eyes = GetComponentsInChildren<EyeLook>();
        foreach (var eye in eyes)
        {
            var renderers = eye.GetComponentsInChildren<MeshRenderer>();
            foreach (var renderer in renderers)
            {
                foreach (var material in renderer.materials)
                {
                    // renderer.materials returns per-renderer instanced copies whose names carry
                    // the " (Instance)" suffix; only the pupil material is kept.
                    if (material.name == "cc_body_eye_pupile (Instance)")
                    {
                        eyePupils.Add(material);
                    }
                }
            }
        }
        eyesInitialized = true;
    }
    public void Say(AudioClip audioClip)
    {
        var voiceSeq = new VoiceSeq(audioClip);
        speak.PlayVoiceSeq(voiceSeq);
    }
    /// <summary>
    /// Reads the length of whatever clip the Speak audio source currently holds.
    /// </summary>
    public float GetClipToSayLength()
    {
        return speak.audioToSpeak.clip.length;
    }
    public void Silence()
    {
        speak.StopVoiceSeq();
    }
    public bool IsSpeaking()
    {
        return speak.audioToSpeak.isPlaying;
    }
    public void LookTo(Transform obj)
    {
        if (!eyesInitialized) InitEyes();
        foreach (EyeLook eye in eyes)
        {
            eye.setTarget(obj);
        }
    }
    public void LookTo(Vector3 obj)
    {
        if (!eyesInitialized) InitEyes();
        foreach (var eye in eyes)
        {
            targetToLook.transform.position = obj;
            eye.setTarget(targetToLook.transform);
        }
    }

    /// <summary>
    /// Sets the Animator's overall playback speed, writing only when the value changes;
    /// SetAnimationsSpeed sets the "speed" parameter instead.
    /// </summary>
    public void SetAnimationSpeed(float newSpeed = 1)
    {
        if (!newSpeed.Equals(animator.speed))
            animator.speed = newSpeed;
    }

    public void SayHello()
    {
        VoiceSeq voiceSeq = new VoiceSeq(Resources.Load(CompanionConstants.HELLO_SOUND_PATH) as AudioClip);
        speak.PlayVoiceSeq(voiceSeq);
        animator.SetTrigger(CompanionConstants.HELLO_ANIM);
        SetNormalEyePupils();
    }
    public void Celebrate()
    {
        animator.SetTrigger(CompanionConstants.CELEBRATE_ANIM);
        SetNormalEyePupils();
    }
    public void Dance()
    {
        animator.SetTrigger(CompanionConstants.DANCE_ANIM);
        SetNormalEyePupils();
    }
    public void ReachSomething()
    {
        animator.SetTrigger(CompanionConstants.REACH_ANIM);
        SetNormalEyePupils();
    }
    /// <summary>
    /// The position argument is not used; only the walk trigger fires.
    /// </summary>
    public void Walk(Vector3 position)
    {
        animator.SetTrigger(CompanionConstants.WALK_ANIM);
        SetNormalEyePupils();
    }
    public void Run()
    {
        animator.SetTrigger(CompanionConstants.RUN_ANIM);
        SetNormalEyePupils();
    }
    public void Floating()
    {
        animator.SetTrigger(CompanionConstants.FLOATING_ANIM);
    }
    public void Parachute(bool b)
    {
        animator.SetBool(CompanionConstants.PARACHUTE_ANIM, b);
        SetNormalEyePupils();
    }

    /// <summary>
    /// Fires the walk trigger only when layer 0 is not already in the walk cycle, so repeated calls
    /// don't queue it again.
    /// </summary>
    public void AnimateWalk()
    {
        if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.walkcycle"))
        {
            animator.SetTrigger(CompanionConstants.WALK_ANIM);
        }
        SetNormalEyePupils();
    }
    public void SetSleepy()
    {
        animator.SetTrigger(CompanionConstants.SLEEP_ANIM);
        SetNormalEyePupils();
    }

    public void SetSad()
    {
        animator.SetTrigger(CompanionConstants.SAD_ANIM);
        SetNormalEyePupils();
    }
    public void AnimateTransform()
    {
        animator.SetTrigger(CompanionConstants.TRANSFORM_ANIM);
        SetNormalEyePupils();
    }
    public void SetIdle()
    {
        animator.SetTrigger(CompanionConstants.IDLE_ANIM);
        SetNormalEyePupils();
    }
    public void WithUmbrella()
    {
        animator.SetTrigger(CompanionConstants.WITH_UMBRELLA);
        SetNormalEyePupils();
    }
    public void SetShaking()
    {
        animator.SetTrigger(CompanionConstants.SHAKING);
        SetMioticEyePupils();
    }
    public void GrabFromGround()
    {
        animator.SetTrigger(CompanionConstants.GRAB_FROM_GROUND);
        SetNormalEyePupils();
    }

    public void LeftHandUp()
    {
        animator.SetBool(CompanionConstants.LEFT_HAND_UP, true);
        SetNormalEyePupils();
    }

    public void NormalizeHands()
    {
        animator.SetBool(CompanionConstants.LEFT_HAND_UP, false);
    }

    /// <summary>
    /// Eases each pupil's vertical texture scale to 1.2, skipping pupils already exactly there.
    /// </summary>
    public void SetNormalEyePupils()
    {
        foreach (var pupil in eyePupils)
        {
            if (!pupil.GetTextureScale("_MainTex").y.Equals(1.2f))
                StartCoroutine(ChangePupilSize(pupil, 1.2f));
        }

    }
    public void SetMioticEyePupils()
    {
        foreach (var pupil in eyePupils)
        {
            if (!pupil.GetTextureScale("_MainTex").y.Equals(1.08f))
                StartCoroutine(ChangePupilSize(pupil, 1.08f));
        }
    }
    /// <summary>
    /// Each frame moves the pupil from its current scale toward toSize by the growing interpolator,
    /// which reaches 1 after about a second; at 60 fps the first step covers about 1.7 percent of
    /// the gap.
    /// </summary>
    System.Collections.IEnumerator ChangePupilSize(Material material, float toSize)
    {
        float interpolator = 0;
        float currSize = material.GetTextureScale("_MainTex").y;
        while (interpolator < 1)
        {
            interpolator += Time.deltaTime;
            currSize = material.GetTextureScale("_MainTex").y;
            currSize = Mathf.Lerp(currSize, toSize, interpolator);
            material.SetTextureScale("_MainTex", new Vector2(1, currSize));
            yield return null;
        }
    }
    /// <summary>
    /// The TRANSFORM, DANCE, RUN, FLOATING and GRAB_FROM_GROUND triggers are not reset here.
    /// </summary>
    public void ResetAllTriggers()
    {
        animator.ResetTrigger(CompanionConstants.CELEBRATE_ANIM);
        animator.ResetTrigger(CompanionConstants.HELLO_ANIM);
        animator.ResetTrigger(CompanionConstants.IDLE_ANIM);
        animator.ResetTrigger(CompanionConstants.REACH_ANIM);
        animator.ResetTrigger(CompanionConstants.SAD_ANIM);
        animator.ResetTrigger(CompanionConstants.SLEEP_ANIM);
        animator.ResetTrigger(CompanionConstants.WALK_ANIM);
        animator.ResetTrigger(CompanionConstants.WITH_UMBRELLA);
        animator.ResetTrigger(CompanionConstants.SHAKING);
    }
    public void SetAnimationsSpeed(float speed)
    {
        animator.SetFloat("speed", speed);
    }
    public Animator GetAnimator()
    {
        return animator;
    }
    /// <summary>
    /// Writes zero or false defaults to each entry of animator.parameters, skips triggers, and
    /// returns true unconditionally.
    /// </summary>
    public bool ClearStates()
    {
        foreach (var i in animator.parameters)
        {
            switch (i.type)
            {
                case AnimatorControllerParameterType.Bool:
                    i.defaultBool = false;
                    break;
                case AnimatorControllerParameterType.Float:
                    i.defaultFloat = 0.0f;
                    break;
                case AnimatorControllerParameterType.Int:
                    i.defaultInt = 0;
                    break;
                case AnimatorControllerParameterType.Trigger:
                    continue;
            }
        }
        return true;
    }
}
