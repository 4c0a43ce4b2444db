/*
 * Holds one collected item sprite and turns taps on it into select, close-up and reset steps. Init
 * must run before any other call, because it caches the manager, the up-screen, the collider and
 * the target icon size that every later step reads. SetItem fills the slot, and OnItem then drives
 * TapCount. On each tap it mirrors the highlight into Session under the item's tag and tells
 * OnItemSelected listeners the selected tag, or an empty string. ItemUsed empties the slot for
 * good, while ItemTempUsed hides the item but keeps its tag.
 */
using UnityEngine;
using GameExtention;

namespace EscapeSystem
{
    public class ItemBox : BaseObject
    {

        /// <summary>
        /// Set true only when SetItem finds the sprite in the atlas, and cleared by ItemUsed and
        /// ItemTempUsed; OnItem ignores taps while it is false.
        /// </summary>
        public bool IsItem { get; private set; }

        public string ItemName
        {
            get
            {
                return item != null ? item.spriteName : string.Empty;
            }
        }

        [SerializeField]
        private UISprite item;

        [SerializeField]
        private GameObject active_frame;
        public bool IsActiveFrame
        {
            get
            {
                // The frame's own activeSelf is the selection state, so active_frame must be
                // assigned before this is read or set.
                return active_frame.activeSelf;
            }
            set
            {
                active_frame.SetActive(value);
            }
        }

        private Color initcolor;

        private ItemManager itemmanager;

        private UpScreenManager upscreen;

        private Vector2 itemsize;

        public string ItemUpobjTag { get; private set; }

        /// <summary>
        /// 0 means unselected, 1 highlighted and 2 close-up shown; reaching 3 calls
        /// ItemUsedToFrame, whose ValueInit puts it back to 0.
        /// </summary>
        public int TapCount { get; private set; }

        public event System.Action<string> OnItemSelected;

        private BoxCollider2D coll2d;

        public bool IsColl2D
        {
            get
            {
                // coll2d is only cached in Init, so before that the getter reports false and the
                // setter does nothing.
                return coll2d != null ? coll2d.enabled : false;
            }
            set
            {
                if (coll2d != null)
                    coll2d.enabled = value;
            }
        }

        public delegate void ItemUpDelegate(string itemuptag);

        private ItemUpDelegate itemup_event;

        public UI2DSprite ActiveSprite { get; private set; }

        public void Init(ItemManager _manager, UpScreenManager _upscreen)
        {
            itemmanager = _manager;
            upscreen = _upscreen;
            ActiveSprite = active_frame.GetComponent<UI2DSprite>();
            itemsize = itemmanager.GetItemSize;
            coll2d = CacheGameObject.GetComponent<BoxCollider2D>();
            ValueInit();
        }

        public void SetUpEvent(ItemUpDelegate _event)
        {
            itemup_event = _event;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void ValueInit()
        {
            TapCount = 0;
            IsActiveFrame = false;
            // Skipped while no tag is set, for example on the first Init before any SetItem, so no
            // Session key is written with an empty name.
            if (!string.IsNullOrEmpty(ItemUpobjTag))
                Session.SetBool(ItemUpobjTag, IsActiveFrame);

            if (OnItemSelected != null)
                OnItemSelected(string.Empty);
            
        }

        /// <summary>
        /// アイテムタップ
        /// </summary>
        public void OnItem()
        {
            // Taps are dropped when the slot is empty, or when this item's tag already matches the
            // open close-up or the current stage tag.
            if (!IsItem || upscreen.GetUpObjTag == ItemUpobjTag || Singleton<BaseGameManager>.Instance.StageTag == ItemUpobjTag)
                return;
            itemmanager.ItemBoxCheck(this);
            // Trace: tap 1 gives 1 and turns the frame on. Tap 2 gives 2, and the frame stays on
            // while the close-up opens. Tap 3 resets through ValueInit to 0 with the frame off, so
            // Session gets false.
            TapCount++;
            if (TapCount == 1){
                IsActiveFrame = true;
                AudioController.Play("item_select");
            }
            else if (TapCount == 2)
            {
                if (Singleton<BaseGameManager>.Instance != null)
                    Singleton<BaseGameManager>.Instance.stagebehavior.OnBgUpShow(ItemUpobjTag);
                if (itemup_event != null)
                    itemup_event(ItemUpobjTag);
            }
            else if (TapCount == 3){
                ItemUsedToFrame();
            }

            // On the third tap, ValueInit has already sent an empty string, so listeners receive
            // it twice.
            if (OnItemSelected != null)
                OnItemSelected(IsActiveFrame ? ItemUpobjTag : string.Empty);
            Session.SetBool(ItemUpobjTag, IsActiveFrame);
        }

        /// <summary>
        /// アイテムのセット
        /// </summary>
        public void SetItem(string itemname, string upobjtag, bool getsound = true)
        {
            if (getsound && SingletonMonoBehaviour<AudioController>.Instance != null)
                AudioController.Play("get");
            // The tag is replaced before the name is checked, so an empty or unknown name still
            // changes the tag but leaves IsItem and the sprite as they were.
            ItemUpobjTag = upobjtag;
            if (!string.IsNullOrEmpty(itemname))
            {
                if (item.atlas.GetSprite(itemname) != null)
                {
                    item.spriteName = itemname;
                    MakePixel();
                    item.enabled = true;
                    IsItem = true;
                }
                else
                {
                    Debug.LogWarning("アイテム[" + itemname + "]がないよ！");
                }
            }
            else
            {
                Debug.LogWarning("名前が空だよ！");
            }
        }

        private void MakePixel()
        {
            // With OFF the widget keeps its current size. Otherwise it first takes the sprite's
            // native size, and with ON it fits the longer side. For example, native 120x60 sets
            // width to 80 when itemsize.x is 80. A square sprite takes the height branch.
            if (itemmanager.GetResizeType == ItemManager.ResizeType.OFF)
                return;
            item.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            item.MakePixelPerfect();
            if (itemmanager.GetResizeType == ItemManager.ResizeType.ON)
            {
                if (item.width > item.height)
                {
                    item.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    item.width = (int)itemsize.x;
                }
                else
                {
                    item.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                    item.height = (int)itemsize.y;
                }
            }
        }

        /// <summary>
        /// アイテムチェンジ
        /// </summary>
        public void ItemChange(string itemname)
        {
            // This keeps the current tag and plays no sound, and TapCount and the frame are
            // untouched, so a selected item stays selected.
            SetItem(itemname, ItemUpobjTag, false);
        }

        /// <summary>
        /// アイテム選択
        /// </summary>
        public void ItemSelect()
        {
            if (item == null)
                return;
            itemmanager.ItemBoxCheck(this);
            if (OnItemSelected != null)
                OnItemSelected(ItemUpobjTag);
            // This jumps straight to the first-tap state with no sound and no Session write.
            TapCount = 1;
            IsActiveFrame = true;
        }

        /// <summary>
        /// アイテム使用
        /// </summary>
        public void ItemUsed()
        {
            if (item == null)
                return;
            // ValueInit runs while the old tag is still set, so that tag's Session entry is
            // written false before the tag is cleared.
            ValueInit();
            ItemUpobjTag = string.Empty;
            IsItem = false;
            item.enabled = false;
            if (OnItemSelected != null)
                OnItemSelected(string.Empty);
        }

        /// <summary>
        /// アイテム一時使用
        /// </summary>
        public void ItemTempUsed()
        {
            if (item == null)
                return;
            // The tag is kept, so a later ItemChange brings the item back under the same key.
            ValueInit();
            IsItem = false;
            item.enabled = false;
        }

        /// <summary>
        /// アイテムを３回選択時に元に戻す
        /// </summary>
        public void ItemUsedToFrame()
        {
            if (item == null)
                return;
            ValueInit();
        }

    }
}
