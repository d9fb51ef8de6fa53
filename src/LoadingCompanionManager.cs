/*
 * On Awake, spawns one loading event prefab from Resources, stepping through them in turn across
 * runs by an index kept in PlayerPrefs.
 */
using UnityEngine;

public class LoadingCompanionManager : MonoBehaviour
{
    Transform[] events;

    private void Awake()
    {
        events = Resources.LoadAll<Transform>("UI/Loading/LoadingEvents");

        //random value
        int rand = PlayerPrefs.GetInt("loading_order");
        Transform event_ = null;
        if (events.Length == 0) return;
        // A stored index past the end restarts at 0; for example, 5 with three events loads the
        // first one.
        if (rand >= events.Length) rand = 0;
        event_ = events[rand];

        //have event?
        if (event_ == null) return;

        // change
        Instantiate(event_);

        //save next
        if (rand < events.Length - 1) rand++;
        else rand = 0;
        PlayerPrefs.SetInt("loading_order", rand);
    }

}
