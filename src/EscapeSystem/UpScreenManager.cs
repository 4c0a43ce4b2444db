/*
 * Shows the close-ups of the up-screen. Each child of this object that carries an UpObjEvent is one
 * close-up, found by that UpObjEvent's eventtag; Init lists them and hides them. Show and
 * NoEventShow open one on top of the ones already open (only the top one is visible), Close shuts
 * the top one and shows the one under it, AllClose shuts them all. While any is open the up camera
 * and the background's up effect are on, background taps are stopped (as they are while IsCollLock
 * holds), and the bottom bar shows the close button instead of the arrows. OnShow, OnUpCloseEvent
 * and OnAllClose call the manager back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

namespace EscapeSystem
{
    [AddComponentMenu("EscapeSystem/UpScreen/UpScreenManager")]
    public class UpScreenManager : MonoBehaviour
    {
        private BaseGameManager manager;

        // 表示できるアップ一覧
        private List<UpObj> upobjs = new List<UpObj>();

        // 開いているアップ(最後が一番上)
        private List<UpObj> openobjs = new List<UpObj>();

        private bool iscoll;
        private bool iscolllock;

        /// <summary> アップ表示時 </summary>
        public System.Action OnShow;

        /// <summary> アップを一つ閉じた時(閉じたタグ) </summary>
        public System.Action<string> OnUpCloseEvent;

        /// <summary> アップがすべて閉じた時 </summary>
        public event System.Action OnAllClose;

        /// <summary> アップを開いているかどうか </summary>
        public bool IsUp
        {
            get { return openobjs.Count > 0; }
        }

        /// <summary> 一番上のアップのタグ(なければ空) </summary>
        public string GetUpObjTag
        {
            get { return IsUp ? openobjs[openobjs.Count - 1].GetUpTag : string.Empty; }
        }

        /// <summary> アップのObjをクリックさせないかどうか </summary>
        public bool IsColl
        {
            get { return iscoll; }
            set
            {
                // ロック中はIsCollLockの値のまま
                if (IsCollLock) return;
                iscoll = value;
            }
        }

        /// <summary> クリックロックするかどうか </summary>
        public bool IsCollLock
        {
            get { return iscolllock; }
            set
            {
                iscolllock = value;
                iscoll = iscolllock;
            }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            upobjs.Clear();
            openobjs.Clear();

            var events = GetComponentsInChildren<UpObjEvent>(true);
            for (int i = 0; i < events.Length; i++)
            {
                events[i].Init();
            }

            foreach (Transform child in transform)
            {
                var upobjevent = child.GetComponent<UpObjEvent>();
                if (upobjevent == null || string.IsNullOrEmpty(upobjevent.SearchTag) || upobjs.ContainsKey(upobjevent.SearchTag))
                {
                    continue;
                }
                var upobj = new UpObj(upobjevent);
                upobj.IsActive = false;
                upobjs.Add(upobj);
            }
        }

        /// <summary>
        /// アップ表示
        /// </summary>
        public void Show(string uptag)
        {
            Show(uptag, true);
        }

        /// <summary>
        /// アップ表示(OnShowを呼ばない)
        /// </summary>
        public void NoEventShow(string uptag)
        {
            Show(uptag, false);
        }

        void Show(string uptag, bool isevent)
        {
            if (!upobjs.ContainsKey(uptag))
            {
                Debug.LogWarningFormat("UpObj[{0}]がないよ！", uptag);
                return;
            }
            if (GetUpObjTag == uptag)
            {
                return;
            }

            if (IsUp)
            {
                openobjs[openobjs.Count - 1].IsActive = false;
            }
            var upobj = upobjs.GetValue(uptag);
            openobjs.Remove(upobj);
            openobjs.Add(upobj);
            upobj.IsActive = true;
            UpActive(true);

            if (isevent && OnShow != null)
            {
                OnShow();
            }
        }

        /// <summary>
        /// 一番上のアップを閉じる
        /// </summary>
        public void Close()
        {
            if (!IsUp)
            {
                return;
            }

            var upobj = openobjs[openobjs.Count - 1];
            openobjs.RemoveAt(openobjs.Count - 1);
            upobj.IsActive = false;

            if (OnUpCloseEvent != null)
            {
                OnUpCloseEvent(upobj.GetUpTag);
            }

            if (IsUp)
            {
                openobjs[openobjs.Count - 1].IsActive = true;
                UpActive(true);
            }
            else
            {
                UpActive(false);
                if (OnAllClose != null)
                {
                    OnAllClose();
                }
            }
        }

        /// <summary>
        /// アップをすべて閉じる(iseventがfalseならコールバックなし)
        /// </summary>
        public void AllClose(bool isevent)
        {
            if (!IsUp)
            {
                return;
            }

            while (IsUp)
            {
                var upobj = openobjs[openobjs.Count - 1];
                openobjs.RemoveAt(openobjs.Count - 1);
                upobj.IsActive = false;

                if (isevent && OnUpCloseEvent != null)
                {
                    OnUpCloseEvent(upobj.GetUpTag);
                }
            }
            UpActive(false);

            if (isevent && OnAllClose != null)
            {
                OnAllClose();
            }
        }

        /// <summary>
        /// 後片付け(アップのObjを削除)
        /// </summary>
        public IEnumerator IDestroy()
        {
            AllClose(false);
            for (int i = 0; i < upobjs.Count; i++)
            {
                if (upobjs[i].GetEvent != null)
                {
                    Destroy(upobjs[i].GetEvent.gameObject);
                    yield return null;
                }
            }
            upobjs.Clear();
        }

        // アップ用カメラ、背景の当たり判定、閉じるボタンと矢印
        void UpActive(bool isup)
        {
            if (manager == null)
            {
                return;
            }

            var cameracon = manager.GetCameraCon;
            if (cameracon != null)
            {
                if (isup)
                {
                    cameracon.GetUpCamera.cameratype = (UpCamera.CameraType)openobjs[openobjs.Count - 1].GetEvent.type;
                }
                cameracon.IsUpCamera = isup;
                cameracon.GetBgCamera.IsUpEffect = isup;
            }

            if (manager.GetBgObj != null)
            {
                manager.GetBgObj.IsColl = isup || IsCollLock;
            }

            var toolbar = manager.GetToolBar;
            if (toolbar != null)
            {
                toolbar.Bottombar.UpClose.SetActive(false, isup);
                if (isup)
                {
                    toolbar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, false);
                }
                else if (!manager.IsBgUp && toolbar.GetArrowActionType != ArrowActionType.None)
                {
                    toolbar.Bottombar.IsArrowActive(UIBottombar.ArrowType.All, true);
                    toolbar.BottombarActiveSwitch();
                }
            }
        }
    }
}
