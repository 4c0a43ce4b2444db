/*
 * One entry of the settings asset: a key and its value, with the switches that say whether and
 * where the downloaded settings XML may overwrite it.
 */
using System;
using Act.Extensions;
using UnityEngine;

namespace Act
{
    [Serializable]
    public class Data
    {
        [SerializeField] private LOAD_TYPE loadtype;
        [SerializeField] private string key;
        [SerializeField] private DEVICE_TYPE devicetype;
        [SerializeField] private DATA_TYPE datatype;
        [SerializeField] private string value;

        public LOAD_TYPE LoadType { get { return loadtype; } }
        public string Key { get { return key; } }
        public DEVICE_TYPE DeviceType { get { return devicetype; } }
        public DATA_TYPE DataType { get { return datatype; } }
        public string Value { get { return value; } }

        public void SetValue(string value)
        {
            this.value = value;
        }
    }
}
