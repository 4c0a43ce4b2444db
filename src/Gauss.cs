/*
 * Gaussian blur image effect of a camera; enabled while the blur is on. Nothing is drawn here.
 */
using UnityEngine;

public class Gauss : MonoBehaviour
{
    [SerializeField, MyRange(0f, 10f)]
    private float blursize = 1f;
    [SerializeField, MyRange(1, 4)]
    private int iterations = 2;
}
