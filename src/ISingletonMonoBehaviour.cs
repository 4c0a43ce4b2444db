/*
 * Lets a behaviour report whether it is the singleton object.
 */
using UnityEngine;

interface ISingletonMonoBehaviour
{
    // プロパティのみ定義
    bool isSingletonObject { get; }
}
