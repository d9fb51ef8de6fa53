/*
 * Component that stores a tile's id and type strings.
 */
using UnityEngine;

public class CodingTile : MonoBehaviour {

    public string id;
    public string type;

    public CodingTile(string id,string type) {
        this.id = id;
        this.type = type;
    }
}
