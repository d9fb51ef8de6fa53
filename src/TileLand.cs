/*
 * Base component for land tiles that keeps editor-facing data and coin and egg flags, and can
 * brighten the tile's material by height. Awake copies the local transform into position, rotation
 * and scale, and Start sets id from the object name. SetChangeColorByYPosition reads materialTile,
 * which is only declared here and must be assigned for the method to do anything.
 */
using System.Linq;
using UnityEngine;

public class TileLand : MonoBehaviour
{
    // Boolean to determine wether the tile can rotate in the land editor or not
    [Tooltip("Enable tiles that visually need or can rotate.")]
    public bool canRotate = false;

    #region SERIALIZABLE DATA       
    /// PANEL ADMIN DATA
    [HideInInspector]
    public string id;
    [HideInInspector]
    public float scale;
    [HideInInspector]
    public string type;
    [HideInInspector]
    public Vector3 position;
    [HideInInspector]
    public Vector3 rotation;

    [Header("COINS IN TILE")]
    public bool notCoinInThisTile;
    /// Used for set status spawn coin
    public bool withCoin; // Have coin
    /// Used for coin deploy 
	public bool canDisplayCoin;    
    public bool canRowCoinVertical;
    public bool canRowCoinHorizontal;

    public bool withEgg;
    #endregion

    protected Material materialTile;
	private const float VALUE_CHANGE_COLOR = 0.2f;

    private void Awake()
    {      
        // Scale keeps only the x component, so a non-uniform scale is not captured.
        position = transform.localPosition;
        rotation = transform.localEulerAngles;
        scale = this.transform.localScale.x;
    }

    private void Start()
    {
        // Used for land editor
        id = this.gameObject.name;
    }

    /// <summary>
    /// Adds the same value to the red, green and blue of the current colour and leaves alpha as it
    /// is; because the addition is relative, each call brightens the tile again.
    /// </summary>
    public void SetChangeColorByYPosition()
    {
        if (materialTile)
            {
                float valueY = this.transform.position.y;
                float value = 0.0f;

                // World y is truncated toward zero. For example, y 3.9 picks case 3 and adds
                // 0.15384616, y -0.5 picks case 0, and y of 6 or more or of -1 or less takes the
                // default.
                switch((int)valueY)
                {
                    case 0:
                        value = 0.11111112f;
                        break;
                    case 1:
                        value = 0.11764706f;
                        break;
                    case 2:
                        value = 0.13333334f;
                        break;
                    case 3:
                        value = 0.15384616f;
                        break;
                    case 4:
                        value = 0.16666666f;
                        break;
                    case 5:
                        value = 0.17391305f;
                        break;
                    default:
                        value = 0.18181819f;
                        break;
                }

                // Objects whose name contains any of these four substrings keep their colour.
                if (!this.transform.name.Contains("house") && !this.transform.name.Contains("flag") && !this.transform.name.Contains("LTHL1") && !this.transform.name.Contains("LTFI"))
                materialTile.color = new Color(materialTile.color.r + value, materialTile.color.g + value, materialTile.color.b + value, materialTile.color.a);
            }
    }
}
