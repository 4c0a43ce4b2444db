/*
 * Each read of Data loads the HintData asset at Data/HintData through Resources.Load.
 */
using UnityEngine;

public static class HintDataUtility {

    public static HintData Data {get{return LoadData();}}

    private static HintData LoadData() {
        return Resources.Load<HintData>("Data/HintData");
    }

}
