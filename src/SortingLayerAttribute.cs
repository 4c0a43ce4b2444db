/*
 * Marker PropertyAttribute with no members, placed on SortingLayer.layerName.
 */
using UnityEngine;
 
internal class SortingLayerAttribute : PropertyAttribute { }
