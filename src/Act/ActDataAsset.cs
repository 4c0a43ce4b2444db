/*
 * The settings asset (Resources "Data/ActDataAsset"): the list of setting entries.
 */
using UnityEngine;

namespace Act
{
    public class ActDataAsset : ScriptableObject
    {
        [SerializeField] private Data[] datas = new Data[0];

        public Data[] GetDatas { get { return datas; } }
    }
}
