using System.Collections.Generic;
using UnityEngine;

namespace EscapeSystem
{
    /// <summary>
    /// ベースになる部屋の背景イベントコンポネント
    /// </summary>
    public class BaseBgMethod : MonoBehaviour
    {
        /// <summary>
        /// ゲームマネージャーを渡す
        /// </summary>
        protected BaseGameManager manager;

        /// <summary>
        /// エディターで登録したタグ
        /// </summary>
        [SerializeField, HideInInspector]
        private List<Options> eventtags = new List<Options>();
        /// <summary>
        /// イベント
        /// </summary>
        protected Dictionary<string, MethodEvent> events = new Dictionary<string, MethodEvent>();

        /// <summary>
        /// エディターのタグを返す
        /// </summary>
        public List<Options> GetEventTags { get { return eventtags; } }

        /// <summary>
        /// イベント登録などの準備
        /// </summary>
        /// <param name="_manager">ゲームマネージャーを渡す</param>
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
        }

        /// <summary>
        /// イベントを登録する
        /// </summary>
        /// <param name="eventtag">コールするタグ</param>
        /// <param name="methodevent">行動</param>
        public void SetEvent(string eventtag,MethodEvent methodevent)
        {
            if (!events.ContainsKey(eventtag))
            {
                events.Add(eventtag, methodevent);
            }
            else
            {
                events[eventtag] = methodevent;
            }
        }

        /// <summary>
        /// イベントを実行
        /// </summary>
        /// <param name="eventtag">ツールで登録したタグ</param>
        public void ExecutionEvent(string eventtag)
        {
            if (events.ContainsKey(eventtag))
            {
                events[eventtag]();
            }
            else
            {
                UnityEngine.Debug.Log(eventtag + "------>イベントがないよ！！！");
            }
        }

        /// <summary>
        /// エディター用データのリスト
        /// </summary>
        [System.Serializable]
        public class Options
        {
            /// <summary>
            /// コールタグ
            /// </summary>
            public string tag;
            /// <summary>
            /// 削除フラグ
            /// </summary>
            public bool isdelete;

            /// <summary>
            /// コンストラクタ　タグを注入
            /// </summary>
            /// <param name="_tag">コールタグ</param>
            public Options(string _tag)
            {
                tag = _tag;
            }
        }
    }
}
