/*
 * Keeps every BgObjGroup under this object in one list ordered by location, builds a
 * location-to-index map over that list, and tracks which background GameObject is current. Init
 * must run first: EditorInit collects and initializes the groups and picks the starting view, then
 * InitLocation builds the map and selects a default location. After that, callers switch whole
 * views with ActiveStage or EventGroupActive, and open and close close-ups in the "アップ" location
 * with BgUpShow and BgUpHide. They also look up backgrounds and their BgObjEvent objects by
 * location and tag. The click flags and the current names and tags are shared state that these
 * calls update as side effects.
 */
namespace EscapeSystem
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using static PublicMethod;

    [AddComponentMenu("EscapeSystem/BgObj/Manager/BgObjManager")]
    public class BgObjManager : MonoBehaviour
    {
        /// <summary>
        /// Filled by EditorInit with all groups found under this object, grouped by location;
        /// indices into this list are the IDs used by locationlist, EventGroupActive and
        /// GetStageTag.
        /// </summary>
        [SerializeField]
        private List<BgObjGroup> bggroups = new List<BgObjGroup>();

        // 位置情報登録用リスト
        private Dictionary<string, List<int>> locationlist = new Dictionary<string, List<int>>();

        // 別のシーンに行くまでクリックできない
        private bool iscoll;

        /// <summary>
        /// While true, assignments to IsColl are ignored; only IsCollLock changes iscoll then.
        /// </summary>
        private bool iscolllock;

        /// <summary> NowObj </summary>
        private GameObject nowobj;

        /// <summary>
        /// Tag of the close-up last matched in ActiveBg; LocationHide resets it to empty.
        /// </summary>
        private string bgshowtag = string.Empty;

        /// <summary> エディター確認用リスト </summary>
        /// <summary> 背景データ一覧 </summary>
        public List<BgObjGroup> GroupList
        {
            get
            {
                return this.bggroups;
            }
        }

        /// <summary> GroupList Countを返す </summary>
        public int GetGroupListCount
        {
            get
            {
                return this.bggroups.Count;
            }
        }

        /// <summary> 場所の名前一覧(詳しくはInitLocation参照) </summary>
        public Dictionary<string, List<int>> GetLocationList
        {
            get
            {
                return this.locationlist;
            }
        }

        /// <summary> 画面にあるObjにクリックするかどうか </summary>
        public bool IsColl
        {
            get
            {
                return this.iscoll;
            }

            set
            {
                // While the lock is on, the value is dropped, so IsColl keeps whatever IsCollLock
                // last set.
                if (this.IsCollLock)
                {
                    return;
                }

                this.iscoll = value;
            }
        }

        /// <summary> クリックロックするかどうか </summary>
        public bool IsCollLock
        {
            get
            {
                return this.iscolllock;
            }

            set
            {
                // Setting the lock also copies its value into iscoll: IsCollLock = true makes
                // IsColl true and freezes it, while IsCollLock = false makes IsColl false and lets
                // later IsColl writes through again.
                this.iscolllock = value;

                // 最終的な実行結果を代入
                this.iscoll = this.iscolllock;
            }
        }

        /// <summary> FullNameを取得 </summary>
        public string GetBgName
        {
            // Set by GetStageTag and EventGroupActive to the group's Location and Tag joined with
            // "の".
            get;
            private set;
        }

        /// <summary> 位置情報を取得 </summary>
        public string GetLocationName
        {
            // Changed by SetLocation and ActiveStage; the location ID getters index locationlist
            // with it, so it must name an existing key before they are called.
            get;
            private set;
        }

        /// <summary> Tagを取得 </summary>
        public string GetBgTag
        {
            // Set together with GetBgName by GetStageTag and EventGroupActive.
            get;
            private set;
        }

        /// <summary> BgObjManagerを読み込んだかどうか </summary>
        public bool IsDone
        {
            get;
            private set;
        }

        /// <summary>
        /// Serialized reference returned by GetUpFrame; nothing in this class changes it.
        /// </summary>
        [SerializeField] private BgObjEvent upframe;

        /// <summary> アップの時の枠 </summary>
        public BgObjEvent GetUpFrame
        {
            get {
                return this.upframe;
            }
        }

        /// <summary>
        /// エディター用初期化処理
        /// </summary>
        public void EditorInit()
        {
            // 自分のトランスフォームをキャッシュ
            var mytra = transform;

            // 子オブジェクトを取得(子のみでいいので第２引数にtrue)
            var allobj = mytra.GetAllChildren<Transform>(true);

            // アイテムリストを初期化
            this.bggroups.Clear();

            // 子オブジェクトをbgListに格納
            var group = mytra.GetComponentsInChildren<BgObjGroup>(true);

            // GetComponentsInChildren with true also returns inactive groups, and GroupBy yields
            // locations in order of first appearance, so each location's groups end up next to
            // each other in bggroups, which InitLocation relies on when it numbers them.
            var grouper = group.GroupBy(g => g.Location).ToList();

            foreach (var gl in grouper)
            {
                foreach (var gls in gl)
                {
                    if (gls != null)
                    {
                        // Each group is initialized before it is listed; Contains keeps a group
                        // from being added twice.
                        gls.Init();

                        if (!this.bggroups.Contains(gls))
                        {
                            this.bggroups.Add(gls);
                        }
                    }
                }
            }

            // Picks the starting view only after the list is complete.
            this.GetActiveBg();
        }

        /// <summary>
        /// Makes the first group whose IsActive is true the current view; if none is active, it
        /// activates the first group in the list and uses that, so a current view is set after
        /// EditorInit.
        /// </summary>
        private void GetActiveBg()
        {
            var groups = from bg in this.bggroups where bg.IsActive == true select bg;
            
            if (groups.Count() >= 1)
            {
                var groupOne = groups.Where(bg => bg.IsActive == true).FirstOrDefault();

                this.nowobj = groupOne.CacheGameObject; // アクティブとなっているオブジェクトを.取得
            }
            else
            {
                this.nowobj = this.bggroups[0].CacheGameObject;
                this.nowobj.SetActive(true);
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public IEnumerator Init()
        {
            // 自分のトランスフォームをキャッシュ
            var cache = this.transform;

            // Editor初期化処理を呼ぶ
            this.EditorInit();

            // 場所の名前一覧初期化
            this.InitLocation();

            // EditorInit must come before InitLocation because the map is built from bggroups; the
            // yield lets the calling coroutine resume on the next frame.
            yield return null;
        }

        private void AnchorInit()
        {

        }

        private void AddList(Transform obj)
        {
            var s = obj.GetComponent<BgObjGroup>();

            if (s != null)
            {
                s.Init();

                if (!this.bggroups.Contains(s))
                {
                    this.bggroups.Add(s);
                }
            }
        }

        /// <summary>
        /// 位置情報初期化
        /// </summary>
        private void InitLocation()
        {
            // キー(名前)毎に分け、分けた数だけ管理
            var ccnt = 0; // カウント

            // Numbers the groups of each location with one running counter, e.g. locations [A, A,
            // B] give A → [0, 1] and B → [2]; because EditorInit stored bggroups grouped the same
            // way, these numbers equal the groups' indices in bggroups.
            var groups = from g in bggroups group g by g.Location; // これがグループ化

            // locationlist is never cleared, so a repeated Init overwrites the lists of locations
            // that still exist and keeps the keys of ones that are gone.
            foreach (var bgs in groups.ToList())
            {
                var list = new List<int>();

                for (int i = 0; i < bgs.ToList().Count; i++)
                {
                    // Listにカウント分足していく
                    list.Add(ccnt);

                    // そしてカウントを足していく
                    ++ccnt;
                }

                // Listごとに格納しておく
                if (!locationlist.ContainsKey(bgs.Key))
                {
                    // 名前 → リスト
                    this.locationlist.Add(bgs.Key, list);
                }
                else
                {
                    // 名前 → リスト
                    this.locationlist[bgs.Key] = list;
                }
            }


            // Unless a group's Location is itself empty, this picks the first key the map
            // enumerates as the default location, and SetLocation logs nothing for an empty key.
            this.SetLocation(string.Empty);
        }

        /// <summary>
        /// 位置情報取得
        /// </summary>
        public List<int> GetLocations()
        {
            // Returns the bggroups indices of the current location, e.g. [2] for B in the
            // InitLocation example.
            return this.locationlist[this.GetLocationName];
        }
        /// <summary>
        /// 位置情報MaxID取得
        /// </summary>
        public int GetLocationMaxID()
        {
            // 位置情報カウントを取得
            var cnt = this.locationlist[this.GetLocationName].Count;
            
            // The last entry is the highest index because InitLocation adds them in rising order:
            // A → [0, 1] gives 1.
            return this.locationlist[this.GetLocationName][cnt - 1];
        }

        /// <summary>
        /// 位置情報MinID取得
        /// </summary>
        public int GetLocationMinID()
        {
            // The first entry is the lowest index: A → [0, 1] gives 0.
            return this.locationlist[this.GetLocationName][0];
        }

        /// <summary>
        /// 位置情報ID取得
        /// </summary>
        public int GetLocationID(int id)
        {
            // id is a position within the current location's list, not a bggroups index: with B →
            // [2], GetLocationID(0) returns 2.
            return this.locationlist[this.GetLocationName][id];
        }
        
        /// <summary> 名前設定(デフォルトNullを渡すと勝手に取ってきてくれる) </summary>
        public void SetLocation(string key)
        {
            // 指定した名前がなかったら、デフォルトで自動的に名前を取る
            if (!this.locationlist.ContainsKey(key))
            {
                // Unknown names are logged, but an empty key is treated as a request for the
                // default and is not.
                if (!string.IsNullOrEmpty(key))
                {
                    Debug.Log("[" + key + "]そんな場所はないよー！");
                }
                // 勝手に名前を取ってくる
                foreach (var n in this.locationlist.Keys)
                {
                    // Takes the first key the dictionary enumerates and stops; with an empty map
                    // GetLocationName keeps its previous value.
                    this.GetLocationName = n;
                    break;
                }
            }
            else
            {
                this.GetLocationName = key;
            }
        }

        /// <summary>
        /// 今のStageIDを返す
        /// </summary>
        public int NowStageID()
        {
            for (int i = 0; i < this.bggroups.Count; i++)
            {
                // Unity's bool conversion treats an unset or destroyed nowobj as false, so no
                // index matches then.
                if (this.nowobj && this.nowobj == this.bggroups[i].CacheGameObject)
                {
                    return i;
                }
            }
            // Falls back to 0 when nowobj is not in the list, so 0 is also what an unset view
            // returns.
            return 0;
        }

        /// <summary>
        /// Stageを有効化
        /// </summary>
        public void ActiveStage(string locationkey, string stagetag)
        {
            // まずは全部非表示にさせる
            if (this.nowobj)
            {
                // The old view is hidden first; a group that matches below is switched on again by
                // the loop.
                this.nowobj.SetActive(false);
            }

            // nullのリストを消去
            this.bggroups.RemoveAll(bggroup => bggroup == null);

            // StageTag(++)Groupを探す
            for (var i = 0; i < this.bggroups.Count; i++)
            {
                // Entries destroyed by IClean compare equal to null under Unity's == and were
                // dropped by RemoveAll just before.
                if (this.bggroups[i] == null)
                {
                    Debug.Log("i-------------->" + i);
                    continue;
                }
                
                var isactive = true;

                if (!string.IsNullOrEmpty(locationkey)) // 空じゃなかったら(MapEvent参照)
                {
                    // A group is shown only when both Location and Tag match (the Tag alone for an
                    // empty key); every other group in the list is deactivated, not only those in
                    // the same location.
                    isactive = this.bggroups[i].Location == locationkey;
                }

                // 名前まで一致しているか調べる（アップはちゃんとActiveを行ってね）
                isactive &= this.bggroups[i].Tag == stagetag;

                // もし一緒であるなら(Hide、Showに移行してます。用途不明)
                this.bggroups[i].CacheGameObject.SetActive(isactive);

                // 見えるようになっているならそのタグを取得
                if (isactive)
                {
                    // For a match, the view and location are taken from that group; if several
                    // groups match, the last one in the list stays current.
                    this.nowobj = this.bggroups[i].CacheGameObject;

                    this.GetLocationName = this.bggroups[i].Location;

                    // Called for its side effect of setting GetBgName and GetBgTag.
                    this.GetStageTag(i);
                }
            }
        }

        public string GetBgShowTag
        {
            get { return bgshowtag; }
            private set
            {
                this.bgshowtag = value;
            }
        }

        /// <summary>
        /// The close-up group last matched in ActiveBg.
        /// </summary>
        public BgObjGroup NowBgUp
        {
            get;private set;
        }

        /// <summary>
        /// 現在の背景タグ状態
        /// </summary>
        private void ActiveBg(string locationkey, string stagetag, bool isview, bool isevent)
        {
            // Only groups in locationkey are touched. The one with stagetag is set to isview and
            // recorded in GetBgShowTag and NowBgUp, and when showing, every other tag of that
            // location is hidden so that one close-up stays visible. When hiding, the others are
            // left as they are.
            for (var i = 0; i < this.bggroups.Count; i++)
            {
                if (this.bggroups[i] == null)
                {
                    Debug.LogFormat("ActiveBg Err-------------->{0}", i);
                    continue;
                }
                else if (this.bggroups[i].Location == locationkey)
                {
                    if (this.bggroups[i].Tag == stagetag)
                    {
                        this.bggroups[i].CacheGameObject.SetActive(isview);
                        GetBgShowTag = bggroups[i].Tag;
                        this.NowBgUp = bggroups[i];
                        // ShowEvent runs only when isevent is set; BgUpShow(tag, false) uses this
                        // to show a close-up without it.
                        if (isevent)
                        {
                            this.bggroups[i].ShowEvent();
                        }
                    }
                    else if (isview)
                    {
                        this.bggroups[i].CacheGameObject.SetActive(!isview);
                    }
                }
            }
        }

        /// <summary>
        /// 作成途中ごめんなさい・・・。
        /// </summary>
        public void LocationHide(string locationkey, string stagetag)
        {
            for (var i = 0; i < this.bggroups.Count; i++)
            {
                if (this.bggroups[i] == null)
                {
                    Debug.LogFormat("LocationHide Err-------------->{0}", i);
                    continue;
                }
                else if (this.bggroups[i].Location == locationkey)
                {
                    if (this.bggroups[i].Tag == stagetag)
                    {
                        // HideEvent runs before the GameObject is deactivated; GetBgShowTag is
                        // cleared afterwards even if no group matched.
                        this.bggroups[i].HideEvent();
                        this.bggroups[i].CacheGameObject.SetActive(false);
                    }

                }
            }
            GetBgShowTag = string.Empty;
        }

        /// <summary>
        /// タグを見えるようにする
        /// </summary>
        public void Show(string location, string stagetag)
        {
            this.ActiveBg(location, stagetag, true, true);
        }

        /// <summary>
        /// 特定のタグだけ見えるようにする
        /// </summary>
        public void BgUpShow(string stagetag)
        {
            // Close-ups live in the location named "アップ", so only the tag is needed.
            this.ActiveBg("アップ", stagetag, true, true);
        }

        /// <summary>
        /// 特定のタグだけ見えるようにする
        /// </summary>
        public void BgUpShow(string stagetag, bool isevent)
        {
            this.ActiveBg("アップ", stagetag, true, isevent);
        }

        /// <summary>
        /// タグを隠す
        /// </summary>
        public void BgUpHide(string stagetag)
        {
            this.NowBgUp = null;
            this.LocationHide("アップ", stagetag);
        }

        /// <summary>
        /// 背景名で擬似Event起動ができるようになるメソッド
        /// </summary>
        public void ActiveStage(string stagetag)
        {
            ActiveStage(string.Empty, stagetag);
        }

        /// <summary>
        /// Event用のタグを見えなくする(AndroidやiPhone用のバグ改善処理)
        /// </summary>
        public void EventGroupActive(int id)
        {
            // 前のあるタグ名を無効にする
            if (this.nowobj)
            {
                this.nowobj.SetActive(false);
            }

            // id is a bggroups index, such as a value from GetLocationID; an invalid id throws
            // inside the try, which logs the message and leaves nowobj unchanged, so the previous
            // view is switched back on below.
            try
            {
                this.nowobj = this.bggroups[id].CacheGameObject;

                var bgname = StringBuild(
                    this.bggroups[id].Location,
                    "の",
                    this.bggroups[id].Tag
                    );

                this.GetBgName = bgname;
                this.GetBgTag = this.bggroups[id].Tag;
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }
            // 新しく指定した名前を有効にする
            if (this.nowobj)
            {
                this.nowobj.SetActive(true);
            }
        }

        /// <summary>
        /// Rectactive
        /// </summary>
        public void FirstEventGroupActive(int id)
        {
            // 前のあるタグ名を無効にする
            foreach(var s in this.bggroups)
            {
                // Deactivates every group that is active itself, regardless of location.
                if (s.CacheGameObject.activeSelf)
                {
                    s.CacheGameObject.SetActive(false);
                }
            }

            // bggroups[id] is made current and shown only when nowobj is not yet set.
            if(!this.nowobj)
            {
                this.nowobj = this.bggroups[id].CacheGameObject;
                this.nowobj.SetActive(true);
            }
        }

        /// <summary>
        /// 背景を丸々取得する
        /// </summary>
        public GameObject GetBg(string locationname, string stagetag)
        {
            for (var i = 0; i < this.bggroups.Count; i++)
            {
                // Returns the GameObject of the first group matching both location and tag, or
                // null; nothing is activated.
                if (this.bggroups[i].Location == locationname)
                {
                    if (this.bggroups[i].Tag == stagetag)
                    {
                        return this.bggroups[i].CacheGameObject;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// StageTag(++)Groupを探し、TagをEventTag以下を探し出し、見つけたらそのEventTagを返す
        /// </summary>
        public BgObjEvent GetBgObjEvent(string stagetag, string eventtag)
        {
            for (var i = 0; i < this.bggroups.Count; i++)
            {
                // Only Tag is compared, so the first matching event in any group with that tag is
                // returned, whatever its location.
                if (this.bggroups[i].Tag == stagetag)
                {
                    for (var j = 0; j < this.bggroups[i].EventList.Count; j++)
                    {
                        var s = this.bggroups[i].EventList[j];

                        if (s != null)
                        {
                            if (s.GetEventTag == eventtag)
                            {
                                return s;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }
            // Reached when no group with stagetag holds an event with eventtag.
            Debug.LogWarningFormat("{0}に{1}はありません！！", stagetag, eventtag);
            return null;
        }

        /// <summary>
        /// StageTag(++)Groupを探し、TagをEventTag以下を探し出し、見つけたらそのEventTagを返す
        /// </summary>
        public T GetBgObjEventComponent<T>(string stagetag, string eventtag) where T : Component
        {
            var bgObjEvent = this.GetBgObjEvent(stagetag, eventtag);
            if (bgObjEvent != null)
            {
                // Returns the T on the event's GameObject, which is null if it has none.
                return bgObjEvent.GetComponent<T>();
            }
            else
            {
                Debug.LogWarningFormat("{0}に{1}はありません！！", stagetag, eventtag);
                return null;
            }
        }

        /// <summary>
        /// Stage名を引数のStageTag(++)Groupを探し出し、そのTag名をFullName名で返す(Input.cs参照)
        /// </summary>
        public string GetStageTag(int id)
        {
            // 見つからなかった場合、エラーを吐き出す
            var errmsg = "バグです";

            // An id at or past the end returns the error text and leaves GetBgName and GetBgTag
            // unchanged.
            if (this.bggroups.Count <= id)
            {
                return errmsg;
            }

            // 指定したプライオリティが見つかった場合、GetTagにTagを格納
            errmsg = this.bggroups[id].Tag;

            // StageFullNameを代入する
            var bgname = StringBuild(
                this.bggroups[id].Location,
                "の",
                this.bggroups[id].Tag
                );

            // These assignments are the side effect that ActiveStage relies on.
            this.GetBgName = bgname;
            this.GetBgTag = this.bggroups[id].Tag;

            return errmsg;
        }

        /// <summary> 背景の色を変更する </summary>
        public void SetBgColor(string bgtag, Color color)
        {
            for (var i = 0; i < this.bggroups.Count; i++)
            {
                if (this.bggroups[i].Tag == bgtag)
                {
                    // Only the first group with that tag is recolored, through its
                    // BackGroundSprite, whatever its location.
                    this.bggroups[i].BackGroundSprite.color = color;
                    break;
                }
            }
        }

        /// <summary>
        /// 煙魔はGameObjectのリストClean処理
        /// </summary>
        public IEnumerator IClean()
        {
            for (var i = 0; i < this.bggroups.Count; ++i)
            {
                if (this.bggroups[i] != null)
                {
                    // Groups with IsAutoClean false are left untouched.
                    if (!this.bggroups[i].IsAutoClean) continue;
                    this.bggroups[i].Clean();
                    // Clean runs one frame before the GameObject is destroyed; the entries
                    // themselves stay in bggroups.
                    yield return null;
                    if (this.bggroups[i].CacheGameObject != null)
                    {
                        Destroy(this.bggroups[i].CacheGameObject);
                    }
                }
            }
        }
    }
}
