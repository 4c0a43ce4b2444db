/*
 * Awake shows obj when the serialized device is Android or ALL and hides it for iOS, reading that
 * field rather than the running platform.
 */
using System;
using UnityEngine;

public class DeviceObjectActive : MonoBehaviour {

    [Flags]
    public enum Device
    {
        Android = 0,
        iOS = 1,
        ALL = 2
    }

    [SerializeField]
    private Device device;

    [SerializeField]
    private GameObject obj;

    private void Awake()
    {
        if(device == Device.Android || device == Device.ALL)
        {
            this.obj.SetActive(true);
        }
        else
        {
            this.obj.SetActive(false);
        }
    }
}
