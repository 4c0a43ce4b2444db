/*
 * Marks a flags enum field so the inspector lets several values be chosen.
 */
using UnityEngine;

public class EnumFlagsAttribute : PropertyAttribute { }
