/*
 * Holds a single public index value and has no behaviour.
 */
using UnityEngine;
public class LDragFastMove : MonoBehaviour
{
    public int fastMoveIndex;

}
