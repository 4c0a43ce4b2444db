/*
 * Keeps a set of objects paired by index with target transforms: OnMochi first returns every
 * object to its InitLocklPos, then moves only the chosen one onto its target.
 */
using Malee;
using UnityEngine;
using EscapeSystem;
using StageExtension;

public class Mochi : MonoBehaviour
{

    [SerializeField]
    [Reorderable]
    BgObjEventList selfs;
    [SerializeField]
    [Reorderable]
    TransformList targets;

    private void Awake()
    {
        for (int i = 0; i < selfs.Count; i++)
        {
            selfs[i].Init();
        }
    }

    public void Init()
    {
        for(int i = 0; i < selfs.Count; i++)
        {
            selfs[i].LocalPosition = selfs[i].InitLocklPos;
        }
    }

    public void OnMochi(int index)
    {
        Init();
        // index must be valid in both selfs and targets.
        selfs[index].LocalPosition = targets[index].localPosition;
    }
}
