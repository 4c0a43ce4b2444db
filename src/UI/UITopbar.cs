/*
 * Top bar of the tool bar: it exposes the menu, stage-select and hint buttons, the background-tag
 * and location-name labels and the item-box parent. Init gathers the Collider2D components that
 * GetAllChildren finds under it into colls, so IsCollActive can switch them together. The On*
 * methods, wired to scene buttons, pass presses on to each button's EventExecute. UIToolBar calls
 * Init once, behind its isinit flag.
 */
using GameExtention;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
    public class UITopbar : BaseObject
    {
        /// <summary>
        /// メニューボタン
        /// </summary>
        [SerializeField]
        ButtonObj home;
        /// <summary>
        /// ステージセレクトボタン
        /// </summary>
        [SerializeField]
        ButtonObj select;
        /// <summary>
        /// ヒントボタン
        /// </summary>
        public ButtonObj hint_button;
        /// <summary>
        /// 背景タグ
        /// </summary>
        [SerializeField]
        UILabel bgtag_label;
        /// <summary>
        /// 場所の名前
        /// </summary>
        [SerializeField]
        UILabel bgname_label;
        /// <summary>
        /// アイテムボックスの親
        /// </summary>
        [SerializeField]
        GameObject itembox;

        /// <summary>
        /// Filled only by Init, which appends. It is empty before Init runs, so IsCollActive then
        /// changes nothing.
        /// </summary>
        List<Collider2D> colls = new List<Collider2D>();

        public ButtonObj Home { get { return home; } }
        public ButtonObj Select { get { return select; } }
        public GameObject GetItemBoxObj { get { return itembox; } }

        /// <summary>
        /// UIToolBar reads this text back as the current background tag and passes it to the arrow
        /// and background-move events.
        /// </summary>
        public string BgTagLabel
        {
            get { return bgtag_label.text; }
            set { bgtag_label.text = value; }
        }

        public string BgNameLabel
        {
            get { return bgname_label.text; }
            set { bgname_label.text = value; }
        }

        public void Init()
        {
            List<Collider2D> allchilds = CacheTransform.GetAllChildren<Collider2D>(true);
            allchilds.ForEach((child) =>
            {
                colls.Add(child);
            });
        }

        /// <summary>
        /// collider off
        /// </summary>
        public void IsCollActive(bool IsActive)
        {
            for (int i = 0; i < colls.Count; i++)
            {
                colls[i].enabled = IsActive;
            }
        }

        // ボタンから呼ばれる
        public void OnHome()
        {
            home.EventExecute();
        }

        public void OnSelect()
        {
            select.EventExecute();
        }

        public void OnHint()
        {
            hint_button.EventExecute();
        }
    }
}
