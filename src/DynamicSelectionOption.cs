/*
 * Represents one selectable answer. It finds its DynamicSelection among its parents in Start, so
 * it must sit under that panel before selection. Select brings it to the front, reports it to the
 * panel and plays its own clip after the panel's delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicSelectionOption : MonoBehaviour
{
    public bool correct;
    public string optionId;
    public AudioSource audio;
    public Text text;
    public Image image;
    private DynamicSelection input;
    private Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        input = GetComponentInParent<DynamicSelection>();
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    
    public void GoWrong()
    {
        animator.SetTrigger("wrong");
    }

    public void GoRight()
    {
        animator.SetTrigger("right");
    }
    
    public void Select()
    {
        // Becoming the last sibling draws this option above the others while it plays its feedback
        // animation.
        transform.SetAsLastSibling();
        input.OnOptionSelected(this);
        if (audio != null)
            audio.PlayDelayed(input.optionAudioDelay);
    }
}
