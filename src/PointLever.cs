/*
 * Holds per-lever state for PointLock: the axis the lever slides on, the Transform it moves, its
 * current stop index and whether it is animating.
 */
using UnityEngine;

public class PointLever : MonoBehaviour
{
    public enum Direction
    {
        HORIZONTAL,
        VERTICAL,
    }
    public Direction direction;
    [SerializeField]
    private Transform cache;

    //===============================================================================
    public int Count { get; set; }
    public bool IsMove { get; set; }

    public Vector3 Position
    {
        get { return cache.position; }
        set { cache.position = value; }
    }
}
