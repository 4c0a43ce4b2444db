/*
 * Defines a ScriptableObject that holds dialogue text grouped by level tag and call tag, plus
 * character sprites with per-expression variants. Every lookup is a linear first-match search.
 * GetTextData first finds the level and then the text entry inside it, while GetCharaSprite finds
 * the character and then, if asked, its expression. Each lookup returns null when a tag is not
 * found, so callers must check the result. The nested classes form a tree of levels holding text
 * blocks holding lines, with TextOption and Event attached to carry per-line settings and hooks.
 */
using GameExtention;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace EscapeSystem
{
    /// <summary>
    /// 描写用テキストスクリプタブルオブジェクト
    /// </summary>
    public class TextDataAsset : ScriptableObject
    {
        /// <summary>
        /// レベルデータ
        /// </summary>
        [SerializeField]
        private List<LevelData> leveldatas;
        /// <summary>
        /// テクスチャデータ
        /// </summary>
        [SerializeField]
        private List<TextureData> texturedatas;

        /// <summary>
        /// レベルデータ リスト プロパティ
        /// </summary>
        public List<LevelData> GetLevelList{get{return leveldatas;}}

        /// <summary>
        /// テクスチャデータ リスト プロパティ
        /// </summary>
        public List<TextureData> GetTextureList { get { return texturedatas; } }

        /// <summary>
        /// レベルのデータを取得
        /// </summary>
        /// <param name="leveltag">レベルタグ</param>
        /// <returns>レベルデータ</returns>
        public LevelData GetLevelData(string leveltag)
        {
            // Duplicate level tags may exist in the list; the first match is returned, and null
            // when nothing matches.
            IEnumerable<LevelData> data = from dataobj in leveldatas
                                          where dataobj.leveltag == leveltag
                                          select dataobj;

            return data.FirstOrDefault();
        }

        /// <summary>
        /// データを取得
        /// </summary>
        /// <param name="leveltag">レベルタグ</param>
        /// <param name="calltag">コールタグ</param>
        /// <returns>データ</returns>
        public TextData GetTextData(string leveltag,string calltag)
        {
            LevelData data = GetLevelData(leveltag);
            if (data != null)
            {
                List<TextData> texd = data.textdatas;
                // Searches only inside the found level, so the same call tag can be reused in
                // different levels without clashing.
                return (from textdata in texd
                        where textdata.calltag == calltag
                        select textdata).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// キャラのデータを取得
        /// </summary>
        /// <param name="charatag">キャラタグ</param>
        /// <returns>キャラクターデータ</returns>
        public TextureData GetCharaData(string charatag)
        {
            // Same first-match rule as the level lookup, keyed by the character tag.
            IEnumerable<TextureData> data = from textureobj in texturedatas
                                            where textureobj.charatag == charatag
                                            select textureobj;
            return data.FirstOrDefault();
        }

        /// <summary>
        /// キャラのスプライト画像を取得
        /// </summary>
        /// <param name="charatag">キャラのタグ</param>
        /// <returns>スプライト</returns>
        public UnityEngine.Sprite GetCharaSprite(string charatag)
        {
            TextureData data = GetCharaData(charatag);
            if(data != null)
            {
                return data.chara;
            }
            return null;
        }

        /// <summary>
        /// キャラのスプライト画像を取得
        /// </summary>
        /// <param name="charatag">キャラのタグ</param>
        /// <param name="facetag">表情のタグ</param>
        /// <returns>スプライト</returns>
        public UnityEngine.Sprite GetCharaSprite(string charatag, string facetag)
        {
            TextureData data = GetCharaData(charatag);
            if (data != null)
            {
                // Returns null both when the character is missing and when it lacks that
                // expression; it does not fall back to the base chara sprite.
                return data.GetFaceSprite(facetag);
            }
            return null;
        }

        private void OnEnable()
        {
            // Sets NotEditable each time the asset is enabled, so the default Inspector shows it
            // as read-only.
            hideFlags = HideFlags.NotEditable;
        }

        #region sub class
        /// <summary>
        /// キャラ テクスチャデータ
        /// </summary>
        [Serializable]
        public class TextureData : EditorExtention
        {
            /// <summary>
            /// コールタグ
            /// </summary>
            public string charatag;
            /// <summary>
            /// キャラ
            /// </summary>
            public Sprite chara;
            /// <summary>
            /// 切り替えキャラFoldout -bool-
            /// </summary>
            public bool isface_foldout;

            /// <summary>
            /// 表情リスト
            /// </summary>
            public List<FaceData> faces = new List<FaceData>();

            /// <summary>
            /// 表情のスプライト
            /// </summary>
            /// <param name="facetag">表情コールタグ</param>
            /// <returns></returns>
            public Sprite GetFaceSprite(string facetag)
            {
                // The first face whose tag matches wins, and an empty faces list yields null.
                IEnumerable<FaceData> data = from face in faces
                                             where face.tag == facetag
                                             select face;
                FaceData dataobj = data.FirstOrDefault();
                if(dataobj != null)
                {
                    return dataobj.face;
                }
                return null;
            }

            /// <summary>
            /// 表情の顔テクスチャ
            /// </summary>
            [Serializable]
            public class FaceData
            {
                /// <summary>
                /// タグ
                /// </summary>
                public string tag;
                /// <summary>
                /// 顔テクスチャ
                /// </summary>
                public Sprite face;

            }
        }

        /// <summary>
        /// テキストオプション
        /// </summary>
        [Serializable]
        public class TextOption
        {
            public bool isfouldout;
            /// <summary>
            /// フォントカラー
            /// </summary>
            public int color = -1;
            /// <summary>
            /// 文字サイズ
            /// </summary>
            public int fontsize = -1;
            /// <summary>
            /// カラーコード
            /// </summary>
            public string colorcode;

            /// <summary>
            /// フォント
            /// </summary>
            public string font;

            /// <summary>
            /// カラーコードかどうか　プロパティ
            /// </summary>
            public bool IsColorCode { get { return colorcode.IsMatch("#[0-9a-zA-Z]+$"); } }
        }

        /// <summary>
        /// データオブジェクト
        /// </summary>
        [Serializable]
        public class DataObj : EditorExtention
        {
            /// <summary>
            /// キャラのタグ
            /// </summary>
            public string charatag;
            /// <summary>
            /// キャラの名前
            /// </summary>
            public string charaname;
            /// <summary>
            /// 表情のタグ
            /// </summary>
            public string facetag;

            /// <summary>
            /// ポイント延長
            /// </summary>
            public string point;
            /// <summary>
            /// 文章
            /// </summary>
            public string text;

            /// <summary>
            /// Hooks for when this line starts and ends. Event is not marked Serializable and holds
            /// delegates, so Unity does not save these fields and they can only be filled at
            /// runtime.
            /// </summary>
            public Event start;
            public Event end;

            /// <summary>
            /// 送る速さ
            /// </summary>
            public float sendspeed = -1;

            /// <summary>
            /// オプション
            /// </summary>
            public TextOption options = new TextOption();
        }

        /// <summary>
        /// テキストデータ
        /// </summary>
        [Serializable]
        public class TextData : EditorExtention
        {
            /// <summary>
            /// The same start and end hooks as on DataObj, here covering the whole call-tagged
            /// block; they are likewise runtime-only.
            /// </summary>
            public Event start;
            public Event end;

            /// <summary>
            /// キーコール
            /// </summary>
            public string calltag = "タグを入力して下さい";
            /// <summary>
            /// 文章リスト
            /// </summary>
            public List<DataObj> dataobjs = new List<DataObj>();
        }

        /// <summary>
        /// レベルデータ
        /// </summary>
        [Serializable]
        public class LevelData : EditorExtention
        {
            public bool edittag;

            /// <summary>
            /// Placeholder text until it is edited. GetLevelData compares against this value
            /// exactly, so an unedited entry matches only a request for the placeholder itself.
            /// </summary>
            public string leveltag = "タグを入力して下さい";
            /// <summary>
            /// Searched in order by GetTextData, where the first entry with a matching calltag
            /// wins.
            /// </summary>
            public List<TextData> textdatas = new List<TextData>();
        }

        /// <summary>
        /// ダイアログの進む段階時の行動
        /// </summary>
        public struct Event
        {
            /// <summary>
            /// A default Event leaves both delegates null, so any caller must check each one before
            /// invoking it.
            /// </summary>
            public Action action;
            public Func<System.Collections.IEnumerator> ienumerator;
        }
        #endregion
    }
}
