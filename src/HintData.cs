using System;
using System.Collections.Generic;
using UnityEngine;

public class HintData : ScriptableObject {

    [Serializable]
    public class HintObject {
        /// <summary>
        /// 힌트 이미지 경로.
        /// </summary>
        [SerializeField]
        string path;
        /// <summary>
        /// 힌트 텍스트.
        /// </summary>
        [SerializeField]
        List<string> text = new List<string>();
        /// <summary>
        /// index의 힌트 텍스트.
        /// </summary>
        /// <param name="index">번호</param>
        public string this[int index] {
            get {
                if(text.Count >= index && index > 0) {
                    return text[index-1];
                }
                return "None";
            }
        }
        /// <summary>
        /// 힌트 이미지 경로.
        /// </summary>
        /// <value>힌트 경로</value>
        public string Path {
            get {return path;}
        }
        
    }

    /// <summary>
    /// 1번 힌트.
    /// </summary>
    [SerializeField]
    HintObject hint1 = null;

    /// <summary>
    /// 2번 힌트.
    /// </summary>
    [SerializeField]
    HintObject hint2 = null;

    /// <summary>
    /// 정답.
    /// </summary>
    [SerializeField]
    HintObject answer = null;

    /// <summary>
    /// 1번 힌트.
    /// </summary>
    public HintObject Hint1 {
        get {return hint1;}
    }
    
    /// <summary>
    /// 2번 힌트.
    /// </summary>
    public HintObject Hint2 {
        get {return hint2;}
    }

    /// <summary>
    /// 정답.
    /// </summary>
    public HintObject Answer {
        get {return answer;}
    }
    
}
