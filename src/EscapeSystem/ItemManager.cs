/*
 * Keeps the inventory as a list of ItemBox components found under the toolbar's item box object,
 * and places, selects and removes items in them by name and UpObjTag. Most adds and removals use a
 * snapshot-and-refill pair. ItemCahce records the held items in box order and calls ItemUsed on
 * every box. SetCacheItem then writes those items back, with sound off, into the boxes that report
 * no item. Whether a new item is placed before or after the snapshot decides where it ends up,
 * according to the configured get type.
 */
namespace EscapeSystem {

    using System.Linq;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// 아이템 매니저
    /// </summary>
    public class ItemManager : MonoBehaviour {

        /// <summary>
        /// 아이템이 얻어지는 스타일.
        /// </summary>
        enum ItemGetType {
            /// <summary>
            /// 왼쪽부터 들어 감.
            /// </summary>
            LEFT = 0,
            /// <summary>
            /// 오른쪽부터 들어 감.
            /// </summary>
            RIGHT = 1,
            /// <summary>
            /// 고정.
            /// </summary>
            FIXED = 2,
        }
        
        /// <summary>
        /// 아이템이 얻어지는 스타일
        /// </summary>
        [SerializeField]
        private ItemGetType itemget_type = ItemGetType.LEFT;

        /// <summary>
        /// 리사이징 유형.
        /// </summary>
        public enum ResizeType {
            /// <summary>
            /// 없음.
            /// </summary>
            OFF,
            /// <summary>
            /// 항상 리사이징.
            /// </summary>
            ON,
            /// <summary>
            /// Type 항목에 따름.
            /// </summary>
            AUTO
        }

        /// <summary>
        /// 업아이템 미리보기 유형.
        /// </summary>
        enum UpItemPrevShow {
            /// <summary>
            /// 없음.
            /// </summary>
            OFF, 
            /// <summary>
            /// 미리보기 출력.
            /// </summary>
            ON
        }

        /// <summary>
        /// 리사이징 유형.
        /// </summary>
        [SerializeField]
        private ResizeType resizetype;

        /// <summary>
        /// 아이템 크기.
        /// </summary>
        [SerializeField]
        private Vector2 itemsize;

        /// <summary>
        /// 아이템 업 미리보기.
        /// </summary>
        [SerializeField]
        private UpItemPrevShow prevshow;

        /// <summary>
        /// 매니저
        /// </summary>
        private BaseGameManager manager;

        /// <summary>
        /// UI툴바.
        /// </summary>
        private UI.UIToolBar ui_toolbar;

        /// <summary>
        /// 업스크린 매니저.
        /// </summary>
        private UpScreenManager upscreen;

        /// <summary>
        /// 선택된 아이템.
        /// </summary>
        private string selecteditem = string.Empty;

        /// <summary>
        /// 아이템박스들.
        /// </summary>
        private List<ItemBox> itemboxs = new List<ItemBox>();

        /// <summary>
        /// 리사이징 유형.
        /// </summary>
        public ResizeType GetResizeType {
            get {return resizetype;}
        }

        /// <summary>
        /// 업아이템 미리보기 여부.
        /// </summary>
        public bool IsPrevShow {
            get {return prevshow == UpItemPrevShow.ON;}
        }

        /// <summary>
        /// 아이템 크기.
        /// </summary>
        public Vector2 GetItemSize {
            get {return itemsize;}
        }

        /// <summary>
        /// 아이템이 선택 됨.
        /// </summary>
        public bool IsSelected {
            // True once a box has reported a non-empty value through OnItemSelected.
            get {return !string.IsNullOrEmpty(SelectedItem);}
        }

        /// <summary>
        /// 선택된 아이템.
        /// </summary>
        public string SelectedItem {
            get {return selecteditem;}
            private set {selecteditem = value;}
        }

        /// <summary>
        /// 소지 중인 아이템 개수.
        /// </summary>
        public int ItemCount {
            get {
                return itemboxs.Where(item => item.IsItem).ToList().Count;
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void Init(BaseGameManager _manager, ItemBox.ItemUpDelegate _event) {
            // Init must run before any other call, since every other method works only on
            // itemboxs. Boxes are taken in the order GetComponentsInChildren returns them,
            // inactive ones included, and that order defines the indexes. With no toolbar or no
            // item box object, the list stays empty.
            manager = _manager;
            upscreen = manager.GetUpScreen;
            ui_toolbar = manager.GetUIManager.ToolBar;
            if(ui_toolbar != null) {
                GameObject itembox_obj = ui_toolbar.Topbar.GetItemBoxObj;
                if(itembox_obj != null) {
                    var components = itembox_obj.GetComponentsInChildren<ItemBox>(true).ToList();
                    components.ForEach(itembox => {
                        if(itembox != null) {
                            itembox.OnItemSelected += OnItemSelected;
                            itembox.Init(this, upscreen);
                            itembox.SetUpEvent(_event);
                            itemboxs.Add(itembox);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// 아이템 선택 되었을때.
        /// </summary>
        void OnItemSelected(string value) {
            // Stores whatever a box reports, so an empty or null value makes IsSelected false.
            SelectedItem = value;
        }   

        /// <summary>
        /// 콜라이더를 활성/비활성화 한다.
        /// </summary>
        public void IsItemColl(bool isactive) {
            itemboxs.ForEach(item => {
                item.IsColl2D = isactive;
            });
        }
        
        /// <summary>
        /// 겟 아이템.
        /// </summary>
        public void ItemGet(string itemname, string upobjtag, bool getsound = true) {
            List<ItemInfo> cacheinfo = null;
            // Empty boxes are collected before the snapshot, so FIXED places the new item in the
            // first box that was empty before this call.
            var nonitems = itemboxs.Where(itembox => !itembox.IsItem).ToList();
            if(nonitems != null) {
                //아이템 획득 방식에 따른 분류.
                if(itemget_type == ItemGetType.RIGHT) {
                    //오른쪽으로 저장.
                    ItemBox itembox = nonitems.FirstOrDefault(); 
                    // RIGHT places the new item in the first empty box before the snapshot, so the
                    // item is recorded at that box's position, e.g. [A, empty, B] plus X records
                    // A, X, B.
                    if(itembox != null) {
                        itembox.SetItem(itemname, upobjtag, getsound);
                    }
                    cacheinfo = ItemCahce();
                }
                else if(itemget_type == ItemGetType.LEFT) {
                    //왼쪽으로 저장.
                    cacheinfo = ItemCahce();
                    // LEFT takes the snapshot before placing in box 0, so the earlier items are
                    // refilled after it, e.g. [A, B, empty] plus X records A and B, puts X in box
                    // 0, then writes A and B into boxes reporting no item. With no empty box
                    // beforehand, X is not placed, but the snapshot and refill still run.
                    if(nonitems.Count > 0) {
                        itemboxs[0].SetItem(itemname, upobjtag, getsound);
                    }
                }
                else if(itemget_type == ItemGetType.FIXED) {
                    //고정.
                    cacheinfo = ItemCahce();
                    // With no box empty beforehand, the item is dropped, yet the snapshot and
                    // refill still run.
                    if(nonitems.Count > 0) {
                        nonitems[0].SetItem(itemname, upobjtag, getsound);
                    }
                }
            }
            SetCacheItem(cacheinfo);
        }

        /// <summary>
        /// 겟 아이템.
        /// </summary>
        public void ItemSelectGet(int index, string itemname, string upobjtag, bool getsound = true) {
            List<ItemInfo> cacheinfo = null;
            // The snapshot and refill run even when index is at or past the box count and nothing
            // is placed.
            cacheinfo = ItemCahce();
            if(itemboxs.Count > index) {
                itemboxs[index].SetItem(itemname, upobjtag, getsound);
            }
            SetCacheItem(cacheinfo);
        }

        /// <summary>
        /// 마지막 아이템박스에 겟 아이템.
        /// </summary>
        public void ItemLastGet(string itemname, string upobjtag, bool getsound = true) {
            // The last index is Count - 1, e.g. six boxes gives index 5.
            ItemSelectGet(itemboxs.Count-1, itemname, upobjtag, getsound);
        }

        /// <summary>
        /// 아이템박스 프레임을 스위치 한다.
        /// </summary>
        /// <param name="index">아이템 박스 번호.</param>
        /// <param name="isenable">활성/비활성</param>
        public void SelectFrameSwitch(int index, bool isenable) {
            if(itemboxs.Count > index) {
                // The frame is the box's UI2DSprite component; only its enabled flag is changed.
                itemboxs[index].GetComponent<UI2DSprite>().enabled = isenable;
            }
        }

        /// <summary>
        /// 아이템박스 프레임을 비활성화 한다.
        /// </summary>
        /// <param name="index">아이템 박스 번호.</param>
        public void SelectFrameDisable(int index) {
            SelectFrameSwitch(index, false);
        }

        /// <summary>
        /// 아이템박스 트렌스폼.
        /// </summary>
        public Transform GetBoxTransfom(int index) {
            // Returns null when index is at or past the box count.
            if(itemboxs.Count > index) {
                return itemboxs[index].CacheTransform;
            }
            return null;
        } 

        /// <summary>
        /// 마지막 아이템 박스 트렌스폼.
        /// </summary>
        public Transform GetLastBoxTransfom() {
            return GetBoxTransfom(itemboxs.Count-1);
        }

        /// <summary>
        /// 아이템 임시 겟.
        /// </summary>
        public void ItemTempGet(ItemInfo iteminfo, bool getsound = true) {
            // Overwrites every box whose current ItemUpobjTag matches, with no snapshot or refill,
            // so no other box moves. If no box matches, nothing is placed.
            for(int i = 0; i < itemboxs.Count; i++) {
                if(itemboxs[i].ItemUpobjTag == iteminfo.UpObjTag) {
                    itemboxs[i].SetItem(iteminfo.ItemName, iteminfo.UpObjTag, getsound);
                }
            }
        }

        /// <summary>
        /// 겟 아이템.
        /// </summary>
        public void ItemGet(ItemInfo iteminfo, bool getsound = true) {
            ItemGet(iteminfo.ItemName, iteminfo.UpObjTag, getsound);
        }

        /// <summary>
        /// 겟 아이템.
        /// </summary>
        public void ItemGet(List<ItemInfo> iteminfo, bool getsound = true) {
            // Items are written into boxes by index from 0, stopping at the shorter list, and then
            // the snapshot is written into boxes still reporting no item. Only the last item can
            // play the sound, e.g. with getsound true and three items, only index 2 passes true.
            var cacheinfo = ItemCahce();
            for(int i = 0; i < itemboxs.Count && i < iteminfo.Count; i++) {
                itemboxs[i].SetItem(iteminfo[i].ItemName, iteminfo[i].UpObjTag, getsound && ((i == iteminfo.Count-1) ? true : false));
            }
            SetCacheItem(cacheinfo);
        }
        
        /// <summary>
        /// 선택 아이템.
        /// </summary>
        public void ItemSelect(string itemtag) {
            // Every matching non-null box is selected, not just the first one.
            for(int i = 0; i < itemboxs.Count; i++) {
                if(itemboxs[i] != null) {
                    if(itemboxs[i].ItemUpobjTag == itemtag) {
                        itemboxs[i].ItemSelect();
                    }
                }
            }
        }

        /// <summary>
        /// 아이템 캐쉬.
        /// </summary>
        private List<ItemInfo> ItemCahce() {
            // The record is taken before ItemUsed runs on the boxes, so it holds what was held at
            // the time of the call.
            List<ItemInfo> cacheinfo = new List<ItemInfo>();
            var items = itemboxs.Where(itembox => itembox.IsItem).ToList();
            items.ForEach(item => {
                cacheinfo.Add(new ItemInfo(item.ItemName, item.ItemUpobjTag));
            });
            itemboxs.ForEach(itembox => {
                itembox.ItemUsed();
            });
            return cacheinfo;
        }

        /// <summary>
        /// 캐쉬 아이템 셋.
        /// </summary>
        private void SetCacheItem(List<ItemInfo> cacheinfo) {
            // Cached entries beyond the number of empty boxes are dropped, e.g. three cached items
            // and two empty boxes writes only the first two.
            if(cacheinfo == null) {return;}
            var nonitems = itemboxs.Where(itembox => !itembox.IsItem).ToList();
            for(int i = 0; i < nonitems.Count && i < cacheinfo.Count; i++) {
                nonitems[i].SetItem(cacheinfo[i].ItemName, cacheinfo[i].UpObjTag, false);
            }
        }

        /// <summary>
        /// 아이템 체크.
        /// </summary>
        public void ItemBoxCheck(ItemBox selectitem) {
            // Every box except the given one gets ItemUsedToFrame; the given box is matched by
            // reference.
            var units = itemboxs.Where(itembox => itembox != selectitem).ToList();
            units.ForEach(nonselectbox => {
                nonselectbox.ItemUsedToFrame();
            });
        }

        /// <summary>
        /// 모든 아이템 프레임 비활성화.
        /// </summary>
        public void AllItemDisableFrame() {
            itemboxs.ForEach(itembox => {
                itembox.ItemUsedToFrame();
            });
        }

        /// <summary>
        /// 아이템 텍스쳐 변경.
        /// </summary>
        public void ItemTexChange(string itemname, string upobjtag) {
            // Only the first box with a matching tag is changed.
            for(int i = 0; i < itemboxs.Count; i++) {
                if(itemboxs[i].ItemUpobjTag == upobjtag) {
                    itemboxs[i].ItemChange(itemname);
                    break;
                }
            }
        }

        /// <summary>
        /// 임시 아이템 사용.
        /// </summary>
        public void ItemTempUsed(params string[] upobjtag) {
            // ItemTempUsed runs on each matching box with no snapshot or refill, so the other
            // boxes keep their positions.
            for(int i = 0; i < itemboxs.Count; i++) {
                for(int j = 0; j < upobjtag.Length; j++) {
                    if(itemboxs[i].ItemUpobjTag == upobjtag[j]) {
                        itemboxs[i].ItemTempUsed();
                    }
                }
            }
        }

        /// <summary>
        /// 아이템 사용.
        /// </summary>
        public void ItemUsed(params string[] upobjtag) {
            for(int i = 0; i < itemboxs.Count; i++) {
                for(int j = 0; j < upobjtag.Length; j++) {
                    if(itemboxs[i].ItemUpobjTag == upobjtag[j]) {
                        itemboxs[i].ItemUsed();
                    }
                }
            }
            // Every type except FIXED runs snapshot and refill. Where ItemUsed empties boxes, this
            // packs the rest forward, e.g. [A, B, C] using B gives [A, C, empty]. Under FIXED the
            // used slot stays in place.
            if(itemget_type != ItemGetType.FIXED) {
                SetCacheItem(ItemCahce());
            }
        }

        /// <summary>
        /// Same as the tag overload, matching on each entry's UpObjTag.
        /// </summary>
        public void ItemUsed(List<ItemInfo> cacheinfo) {
            for(int i = 0; i < itemboxs.Count; i++) {
                for(int j = 0; j < cacheinfo.Count; j++) {
                    if(itemboxs[i].ItemUpobjTag == cacheinfo[j].UpObjTag) {
                        itemboxs[i].ItemUsed();
                    }
                }
            }
            if(itemget_type != ItemGetType.FIXED) {
                SetCacheItem(ItemCahce());
            }
        }

        /// <summary>
        /// 아이템 프레임만 사용.
        /// </summary>
        public void ItemUsedToFrame(params string[] itemname) {
            // The argument holds tags compared against ItemUpobjTag; only the frame handling runs.
            for(int i = 0; i < itemboxs.Count; i++) {
                for(int j = 0; j < itemname.Length; j++) {
                    if(itemboxs[i].ItemUpobjTag == itemname[j]) {
                        itemboxs[i].ItemUsedToFrame();
                    }
                }
            }
        }

        /// <summary>
        /// 아이템 합성.
        /// </summary>
        public void Synthesis(params string[] itemname) {
            // Synthesis here only uses the given tags; no new item is added.
            ItemUsed(itemname);
        }

        /// <summary>
        /// 아이템 변경.
        /// </summary>
        public void ItemChange(string itemname, string upobjtag) {
            // The old item under the tag is used first, and then the new name is added under the
            // same tag. Its box position therefore follows the get type rather than the old slot.
            ItemUsed(upobjtag);
            ItemGet(itemname, upobjtag, true);
        }

        /// <summary>
        /// 아이템이 소지 중인지 확인
        /// </summary>
        public bool IsItemEmpty {
            get {
                // True only when no box holds an item; it is also true when there are no boxes.
                bool isempty = true;
                for(int i = 0; i < itemboxs.Count; i++) {
                    isempty &= !itemboxs[i].IsItem;
                }
                return isempty;
            }
        }
        
        /// <summary>
        /// 아이템이 소지 중인지 확인
        /// </summary>
        public bool IsItem(params string[] values) {
            // Matches on ItemUpobjTag rather than the IsItem flag and returns at the first match;
            // with no values, the result is false.
            for(int i = 0; i < itemboxs.Count; i++) {
                for(int j = 0; j < values.Length; j++) {
                    if(itemboxs[i].ItemUpobjTag == values[j]) {
                        return true;
                    }
                }
            }
            return false;
        }

    }
    
}
