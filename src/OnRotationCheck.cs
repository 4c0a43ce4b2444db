/*
 * Callback type that receives a rotation count as an integer.
 */
using UnityEngine;
public delegate void onRotationCheck(int rotecount);
