/*
 * Routes tagged room events to whichever BaseBgMethod component on the same GameObject lists the
 * tag. Init hands each component the game manager and indexes the components by type name without
 * the namespace. SetEvent and ExecutionEvent then find the owning component by scanning each
 * indexed component's editor tag list and forward the call, logging a message when no component
 * claims the tag. Init must run before SetEvent or ExecutionEvent, because the index starts empty.
 * EditorInit rebuilds a separate list that is used only for Inspector display.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 汎用のイベントスクリプトをリストに格納する処理
/// </summary>
namespace EscapeSystem
{
    /// <summary>
    /// 部屋のイベントを作っていない時のイベントテスト用
    /// </summary>
    public struct Option
    {
        /// <summary>
        /// コール
        /// </summary>
        public string eventtag;

        /// <summary>
        /// イベント
        /// </summary>
        public MethodEvent methodevent;

        /// <summary>
        /// コンストラクタ　データをセットする
        /// </summary>
        /// <param name="tag">コール</param>
        /// <param name="m_event">イベント</param>
        public Option(string tag,MethodEvent m_event)
        {
            eventtag = tag;
            methodevent = m_event;
        }

    }

    /// <summary>
    /// Components are found with GetComponents, so this must sit on the same GameObject as the room
    /// method components.
    /// </summary>
    public class CommonMethod : MonoBehaviour
    {
        /// <summary>
        /// どのイベントがあるかを見れるように
        /// </summary>
        [SerializeField, HideInInspector]
        public List<EditorOption> editoroptions = new List<EditorOption>();

        /// <summary>
        /// エディター用コンポネントリスト
        /// </summary>
        [System.Serializable]
        public class EditorOption
        {
            /// <summary>
            /// 汎用コンポネント
            /// </summary>
            public BaseBgMethod basebgmethod;

            /// <summary>
            /// 汎用コンポネント名(エディター表示用　ビルド時無効)
            /// </summary>
            public string ClassName { get; private set; }

            /// <summary>
            /// コンストラクタ　データを入手
            /// </summary>
            /// <param name="_basebgmethod">汎用コンポネント</param>
            public EditorOption(BaseBgMethod _basebgmethod)
            {
                basebgmethod = _basebgmethod;
                // Concatenating with an empty string gives the full type name, for example
                // EscapeSystem.Room02Method, and the next line strips the namespace to leave
                // Room02Method.
                ClassName = basebgmethod.GetType() + string.Empty; ;
                ClassName = ClassName.Replace("EscapeSystem.", string.Empty);
            }
        }

        /// <summary>
        /// クラスをリストに入れる
        /// </summary>
        private Dictionary<string, BaseBgMethod> commonmethods = new Dictionary<string, BaseBgMethod>();

        /// <summary>
        /// エディター表示用データ設定
        /// </summary>
        public void EditorInit()
        {
            // Cleared first so that repeated calls, such as one on every hierarchy repaint,
            // rebuild the list instead of growing it.
            editoroptions.Clear();
            GetComponents<BaseBgMethod>().ToList().ForEach(ibgcommon => { EditorOption editor = new EditorOption(ibgcommon); if (!editoroptions.Contains(editor)) { editoroptions.Add(editor); } });
        }

        /// <summary>
        /// 汎用イベントクラスをリストに格納
        /// </summary>
        /// <param name="manager"></param>
        public void Init(BaseGameManager manager)
        {
            // Only the first component of each type is indexed; a second component of the same
            // type still receives Init, but lookups never reach it.
            GetComponents<BaseBgMethod>().ToList().ForEach(ibgcommon => { ibgcommon.Init(manager); string classname = ibgcommon.GetType() + string.Empty; classname = classname.Replace("EscapeSystem.", string.Empty); if (!commonmethods.ContainsKey(classname)) { commonmethods.Add(classname, ibgcommon); }});
        }

        /// <summary>
        /// イベントのコールタグで行動を登録する
        /// </summary>
        /// <param name="eventtag">コールタグ</param>
        /// <param name="methodevent">行動</param>
        public void SetEvent(string eventtag, MethodEvent methodevent)
        {
            // The tag lookup only decides which component owns the event; the action is stored in
            // that component's dictionary and replaces any earlier action for the same tag.
            BaseBgMethod bgmethod = GetBgMethod(eventtag);
            if (bgmethod != null)
            {
                bgmethod.SetEvent(eventtag, methodevent);
            }
            else
            {
                Debug.Log("[" + eventtag + "]が定義されてるクラスがないよ！！");
            }
        }

        /// <summary>
        /// コールタグと行動のデータで登録する
        /// </summary>
        /// <param name="option">コールタグと行動のデータ</param>
        public void SetEvent(Option option)
        {
            SetEvent(option.eventtag, option.methodevent);
        }

        /// <summary>
        /// コールタグと行動のデータを複数登録する
        /// </summary>
        /// <param name="options">コールタグと行動のデータ配列</param>
        public void SetEvent(List<Option> options)
        {
            // Each option goes through the single-tag path, so an unknown tag is logged and
            // skipped without stopping the loop.
            for (int i = 0; i < options.Count; i++)
            {
                SetEvent(options[i].eventtag, options[i].methodevent);
            }
        }

        /// <summary>
        /// 汎用イベントの所まで飛んでそこのイベントを行動させる
        /// </summary>
        /// <param name="eventtag">コールタグ</param>
        public void ExecutionEvent(string eventtag)
        {
            BaseBgMethod bgmethod = GetBgMethod(eventtag);
            if (bgmethod != null)
            {
                bgmethod.ExecutionEvent(eventtag);
            }
            else
            {
                Debug.Log("[" + eventtag + "]が定義されてるクラスがないよ！！");
            }
        }

        /// <summary>
        /// コールタグのデータから汎用イベントの所まで行きそこのイベントを行動させる
        /// </summary>
        /// <param name="option">コールタグ</param>
        public void ExecutionEvent(Option option)
        {
            ExecutionEvent(option.eventtag);
        }

        /// <summary>
        /// コールタグから汎用イベントのデータを探す
        /// </summary>
        /// <param name="eventtag">コールタグ</param>
        /// <returns></returns>
        private BaseBgMethod GetBgMethod(string eventtag)
        {
            // Matches against the serialized editor tags, not against registered events, so a tag
            // must be listed there before SetEvent can store anything. If two components list the
            // same tag, the winner depends on dictionary enumeration order. Returns null when no
            // component lists it.
            foreach (string bgkey in commonmethods.Keys)
            {
                IEnumerable<BaseBgMethod.Options> tags = from option in commonmethods[bgkey].GetEventTags
                                                         where (option.tag == eventtag)
                                                         select option;
                BaseBgMethod.Options structeventtags = tags.FirstOrDefault();
                if (structeventtags != null)
                {
                    return commonmethods[bgkey];
                }
            }
            return null;
        }
    }
}
