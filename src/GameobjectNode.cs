/*
 * Path node holding its index and its left and right neighbour links.
 */
using UnityEngine;

public class GameobjectNode : MonoBehaviour
{
    public int nodeIndex;
    public GameobjectNode leftNode;
    public GameobjectNode rightNode;
}
