/*
 * Moves a fill bar and percentage label toward a target set by SetProgress or AddProgress, at
 * speed units per second. It snaps to the target on arrival and stops updating the label.
 */
using UnityEngine;
using UnityEngine.UI;

public class LinearProgressBar : MonoBehaviour
{
    public Transform loadingBar;
    public Transform textIndicator;
    private bool go = true;

    public float currentAmount;
    public float targetAmount;
    public float speed;

    private Text textComponent;
    private Image imageBar;

    void Start()
    {
        textComponent = textIndicator.GetComponent<Text>();
        textComponent.text = "   0 %";

        imageBar = loadingBar.GetComponent<Image>();

        SetProgress(0);
    }

   
    
    

    void Update()
    {

        if (go)
        {
            // A step that overshoots is clamped to the target and stops the motion; with speed 50
            // at 60 fps, each frame moves about 0.83.
            if (currentAmount < targetAmount)
            {
                currentAmount += speed * Time.deltaTime;
                if (currentAmount >= targetAmount)
                {
                    go = false;
                    currentAmount = targetAmount;
                }
            }
            else if (currentAmount > targetAmount)
            {
                currentAmount += -speed * Time.deltaTime;
                if (currentAmount <= targetAmount)
                {
                    go = false;
                    currentAmount = targetAmount;
                }
            }


           
            // The label shows the truncated integer, so 59.9 shows as 59 %. It turns white from 60
            // upward and grey below.
            textComponent.text = "  " + ((int) currentAmount).ToString() + " %";

            if (currentAmount >= 60)
            {
                textComponent.color = Color.white;
            }
            if (currentAmount < 60)
            {
                textComponent.color = Color.grey;
            }
        }

        // The fill is set on every frame, even when idle, with 100 mapping to a full bar.
        imageBar.fillAmount = currentAmount / 100;
    }

    public void SetProgress(float cant)
    {
        targetAmount = cant;
        go = true;
    }
    
    public void AddProgress(float cant)
    {
        targetAmount += cant;
        // Targets above 99.5 snap to 100, so 99.6 becomes 100.
        if (targetAmount > 99.5f)
        {
            targetAmount = 100;
        }

        go = true;
    }
    
    
    
    
}
