/*
 * Counter widget driven by DynamicAudio. Add raises the count and spawns a ring under ringsParent.
 * Wrong fires the animator's "wrong" trigger and spawns a red ring without changing the count.
 * Update copies the count into the label each frame.
 */
using UnityEngine;
using UnityEngine.UI.ProceduralImage;
using UnityEngine.UI;

public class DynamicAudioInputCounter : MonoBehaviour	
{
	public Transform ringsParent;
	public int maxRings = 4;
	public GameObject ringPrefab;
    public GameObject ringRedPrefab;

    public Text number;

    private int count;
	private ProceduralImage[] rings;

    public void Wrong()
    {
        GetComponent<Animator>().SetTrigger("wrong");

        GameObject backO = Instantiate(ringRedPrefab);
        backO.transform.SetParent(ringsParent, false);

    }

    public void Add()
    {
        count++;

        GameObject backO = Instantiate(ringPrefab);
        backO.transform.SetParent(ringsParent, false);

    }

    public void ResetCount()
    {
        count = 0;
    }

	void Start ()
    {
        ResetCount();
    }

    void Update()
    {

        if (number != null)
            number.text = count + "";
    }
}
