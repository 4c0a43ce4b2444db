/*
 * Title screen's server check component; the code uses none of its members.
 */
using UnityEngine;

public class ServerCheck : MonoBehaviour { }
