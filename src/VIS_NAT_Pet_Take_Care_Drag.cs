/*
 * A drag label that remembers the last 2D trigger it overlaps. On drop it reports to the pet care
 * challenge, and a drop is correct only when the slot and the current asked point both match its
 * name.
 */
using UnityEngine;

public class VIS_NAT_Pet_Take_Care_Drag : MonoBehaviour
{
    Transform trigger;
    public void OnDrop()
    {
        if (trigger == null)
        {
            return;
        }

        if (trigger.name == transform.name && Challenge_VIS_NAT_Pet_Take_Care_1.instance.currentPoint.point.ToString() == transform.name)
        {
            // On success the slot's third child and this label are hidden.
            trigger.GetChild(2).gameObject.SetActive(false);
            Challenge_VIS_NAT_Pet_Take_Care_1.instance.OnCorrect(trigger);
            gameObject.SetActive(false);
        }
        else
        {
            Challenge_VIS_NAT_Pet_Take_Care_1.instance.OnIncorrect(trigger.name);
        }
        // Cleared after each drop, so a later drop with no new overlap does nothing.
        trigger = null;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        trigger = collision.transform;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (trigger == collision.transform)
        {
            trigger = null;
        }
    }
}
