/*
 * Pops a card in and can drop it. After a random start delay of up to Tr, it springs its uniform
 * scale from 0 toward scaler. Once a positive to_fall counts down to zero, the card falls with a
 * speed that grows by G per second. fill swaps its Image to the filled sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SpaceLetterCard : MonoBehaviour
{
    private bool falling;
    public float to_fall;
    public float scaler = 1;
    public float G = 219.8f;
    public float Sk = 0.1f;
    public float Sd = 0.3f;
    public float Tr = 0.5f;
    private float v, startDelay, sv;
    public Sprite filled_image;
    public Sprite outline_image;

    public void fill()
    {
        this.GetComponent<Image>().overrideSprite = filled_image;
    }
	// Use this for initialization
	void Start () {
        scaler = 1;
        this.transform.localScale = new Vector3(0, 0, 0);
        startDelay = UnityEngine.Random.Range(0, Tr);
        this.GetComponent<Image>().overrideSprite = outline_image;
    }

    private float P;

    void FixedUpdate () {
        if (startDelay > 0)
        {
            startDelay -= Time.fixedDeltaTime;
        } else
        {
            // Spring step: the velocity is damped by Sd, then the scale moves Sk of the remaining
            // gap to scaler.
            sv *= 1 - Sd;
            P = transform.localScale.x + Time.fixedDeltaTime * sv;
            P += (scaler - P) * Sk;
            sv = (P - transform.localScale.x) / Time.fixedDeltaTime;
            transform.localScale = new Vector3(P, P, P);
        }
        if (to_fall > 0)
        {
            to_fall -= Time.deltaTime;
            if (to_fall <= 0)
                falling = true;
        }
        if (falling)
        {
            transform.position += new Vector3(0, -v * Time.fixedDeltaTime, 0);
            v += Time.fixedDeltaTime * G;
        }
    }

    private void Update()
    {
    }
}
