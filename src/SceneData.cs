/*
 * Asset holding scene entries, each a name with an enable flag, which SceneMerge reads to count
 * stages and decide which stage follows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SceneData : ScriptableObject
{
    [Serializable]
    public class SceneInfo
    {
        public string name;

        public bool iseneble;

        public SceneInfo(string _name, bool _iseneble)
        {
            name = _name;
            iseneble = _iseneble;
        }
    }

    [SerializeField] public string folderpath;

    [SerializeField] private int stagemax;

    [SerializeField] private List<SceneInfo> sceneinfos = new List<SceneInfo>();

    public List<SceneInfo> SceneInfos { get { return sceneinfos; } }

    public void InfoSort()
    {
        // Sorts by name in the default string order, so zero-padded names such as Stage01, Stage02
        // and Stage10 stay in numeric order.
        if (sceneinfos.Count > 0)
        {
            sceneinfos = sceneinfos.OrderBy(info => info.name).ToList<SceneInfo>();
        }
    }
}
