/*
 * Shows this GameObject on Awake only when the serialized Device flags include Android, and hides
 * it otherwise; the iOS flag alone leaves it hidden.
 */
using System;
using UnityEngine;

/// <summary>
/// デバイスタイプに応じたオブジェクトをアクティブに
/// </summary>
public class DeviceObjActive : MonoBehaviour
{   [SerializeField, EnumFlags]
    private Device device;

    [Flags]
    public enum Device
    {
        Android = 1,
        iOS = 2,
    }

    private void Awake()
    {
        if(device.HasFlag(Device.Android))
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
