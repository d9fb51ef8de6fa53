/*
 * Effector tile that holds an effect string, an Animator and an EFFECTOR_NAME value set in the
 * inspector; its own Start and Update do nothing.
 */
using UnityEngine;

public class TileEffector : TileLand
{
    public enum EFFECTOR_NAME
    { 
        none, 
        land_effector_customizer,
        land_effector_jumper, 
        land_effector_transporter_circle, 
        land_effector_transporter_helix,
        land_effector_transporter_portal,
        logical_effector_floater,
        logical_tower_zipline,
    }

	[SerializeField]
	public string effect;

	public Animator anim;
	public EFFECTOR_NAME effectorName;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
