/*
 * Gaussian blur image effect of a camera; enabled while the blur is on. Nothing is drawn here.
 */
using UnityEngine;

public class Gauss : MonoBehaviour
{
}
