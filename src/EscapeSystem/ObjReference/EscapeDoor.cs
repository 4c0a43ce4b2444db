/*
 * Drives an exit door's Animator and click colliders, and hands control to the stage-clear screen.
 * Init reads "clearanima" and "fadetime" from Act.ActData, picks a random fade delay and registers
 * ClearButtonAnimaEnd with the stage-clear UI through FadeInit. Open, OnTap and SetHalfOpen play
 * named Animator states. Animation events then call AnimationEnd, TapAnimaFinish, HalfOpenFinish
 * and ClearTransition to restore colliders, fire the stored callback or start the clear sequence.
 * coll2d is switched off while a door animation runs, and once the door has opened clearcoll2d
 * takes over clicks.
 */
using System.Collections;
using UnityEngine;

namespace EscapeSystem.ObjReference
{
    public class EscapeDoor : MonoBehaviour
    {

        /// <summary>
        /// 画像左右を入れ替える : true / false
        /// </summary>
        public bool IsVertical { get; set; }

        /// <summary>
        /// When left unassigned, every AnimationPlay call skips the animation and starts the
        /// stage-clear fade at once.
        /// </summary>
        [SerializeField]
        private Animator anima;
        [SerializeField]
        private BoxCollider2D coll2d;

        // DoorLockClick を挟んでいると扉を2回つづ開ける操作が可能になってしまうため
        // ゲームクリアー後は、クリアー用の BoxCollider2D に切り替える
        // -- * 添付を忘れていると
        //    そのステージでゲームクリアーになったときにクリックできなくなる
        [SerializeField]
        private GameObject clearcoll2d;

        private BaseGameManager manager;
        /// <summary>
        /// Set only by HalfOpenFinish and never reset here; HalfOpenWait does nothing until it is
        /// true.
        /// </summary>
        private bool ishalfopen;
        private System.Action halfopenfinished;
        /// <summary>
        /// Seconds chosen in Init. When it is zero, ClearTransition skips the fade path even if
        /// clearanima is on.
        /// </summary>
        private float fadetime;
        private bool clearanima;

        /// <summary>
        /// 脱出扉を開くイベントを起こせる:true /起こせない:false
        /// </summary>
        public bool IsColl2D
        {
            get
            {
                // With no collider assigned this reads false, so the door reports that it cannot
                // be clicked, and the setter below does nothing.
                return coll2d == null ? false : coll2d.enabled;
            }

            set
            {
                if (coll2d != null)
                {
                    coll2d.enabled = value;
                }
            }
        }

        /// <summary>
        /// Re-enabling on every activation makes a door that was deactivated mid-animation, with
        /// its collider still off from Open or OnTap, clickable again.
        /// </summary>
        private void OnEnable()
        {
            if (!IsColl2D)
            {
                IsColl2D = true;
            }
        }
        #region Init
        public void Init(BaseGameManager _manager)
        {
            manager = _manager;
            // Only the exact string "on" enables the clear animation; any other value, including
            // an empty one, leaves it off.
            clearanima = Act.ActData.GetString("clearanima") == "on";
            // 個別のフェードインさせたい時間を入力してください。
            // 例 : 0.5,2  →  0.5秒後 ～ 2.0秒後にフェードインスタートする
            // 例 : 0.5  →  0.5 ～ 0.5 なので 0.5秒後にフェードインスタートする
            // { clearanima : "on" }
            // ステージクリア時、脱出扉アニメ終了時にアクティブはずれる関係で
            // 終了時の位置をfadetimeに注視する場合は、
            // clearanimaをoffにすると、扉アニメなしのクリアーで対応できます
            var tstr = Act.ActData.GetString("fadetime");
            var first = 0f;
            var last = 0f;
            // Splits "first,last". "0.5,2" gives first 0.5 and last 2, and "0.5" gives 0.5 for
            // both. A part that fails to parse becomes 0, because TryParse writes 0 on failure.
            // Parts after the second are ignored.
            var tparts = tstr.Split(',');
            float.TryParse(tparts[0], out first);
            if (tparts.Length > 1)
                float.TryParse(tparts[1], out last);
            else
                last = first;
            // Random.Range with floats returns a value between both bounds inclusive, so equal
            // bounds such as 0.5 and 0.5 always yield 0.5.
            fadetime = UnityEngine.Random.Range(first, last);
            // The stage-clear UI receives the delay and the callback that performs the same stage
            // activation as the non-fade branch of ClearTransition.
            manager.GetUIManager.GetStageClear.FadeInit(fadetime, ClearButtonAnimaEnd);
        }
        #endregion

        /// <summary>
        /// 扉開くよ
        /// </summary>
        /// <param name="isfirst">ゲームクリア初回かどうか</param>
        public void Open(bool isfirst = true)
        {
            // The collider goes off before the animation starts so that a second click cannot
            // restart the opening. AnimationEnd then hands clicks to clearcoll2d.
            IsColl2D = false;
            // The state names must match the Animator states exactly. IsVertical false plays the
            // left-opening state, and true plays the upward one.
            AnimationPlay(!IsVertical ? "ドア開く(左)" : "ドア開く(上)");
        }

        /// <summary>
        ///  Animation Event
        ///  OpenDoor
        /// </summary>
        private void AnimationEnd()
        {
            // Deferred through CoroutineCommon.Wait. It then releases the background collision
            // lock and activates the clear collider, so later clicks reach clearcoll2d rather than
            // the door.
            CoroutineCommon.Wait(() =>
            {
                manager.GetBgObj.IsCollLock = false;
                clearcoll2d.SetActive(true);
            });
        }

        /// <summary>
        /// クリア用遷移
        /// Animation Event
        /// OpenDoor add
        /// {fadetime:7.0}がセットされていたら、ステージクリアのパネルが開くまでのフェードがかかる
        /// </summary>
        public void ClearTransition()
        {
            // Background collisions are locked and the clear collider is hidden first, so the
            // clear cannot be triggered again while the transition runs.
            manager.GetBgObj.IsCollLock = true;
            clearcoll2d.SetActive(false);
            // The fade path needs both a positive fadetime and clearanima on. Otherwise the clear
            // stage, UI camera and clear event start immediately.
            if (fadetime > 0 && clearanima)
            {
                manager.GetUIManager.GetStageClear.FadeStart();
            }
            else
            {
                manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
                manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
                manager.GetUIManager.GetStageClear.EventStart();
            }
        }

        /// <summary>
        /// 半開き扉を揺らす : Click Evnet
        /// </summary>
        public void OnTap()
        {
            // Only a horizontal door turns its collider off during the shake, and the
            // TapAnimaFinish animation event turns it back on. A vertical door stays clickable
            // throughout.
            if (!IsVertical)
            {
                IsColl2D = false;
            }
            AnimationPlay(!IsVertical ? "ドア揺れる(左右)" : "ドア揺れる(上下)");
        }

        /// <summary>
        /// OnTapで使用
        /// 半開きの扉が開くアニメ終了時に余計なOnTap処理をさせない、無視する
        /// Animation Event
        /// OnTap__End
        /// </summary>
        private void TapAnimaFinish()
        {
            IsColl2D = true;
        }

        /// <summary>
        /// 半開きの扉を出す
        /// </summary>
        public void SetHalfOpen(System.Action finished)
        {
            // Each call replaces any earlier callback. It runs when the "半開き" animation fires
            // HalfOpenFinish.
            halfopenfinished = finished;
            AnimationPlay("半開き");
        }

        /// <summary>
        /// 半開き扉を待機させる
        /// </summary>
        public void HalfOpenWait()
        {
            // Skipped until the half-open animation has finished and whenever the door is inactive
            // in the hierarchy.
            if (ishalfopen && gameObject.activeInHierarchy)
            {
                AnimationPlay("半開き(待機)");
            }
        }

        /// <summary>
        /// 半開き扉を出すアニメ終了時
        /// Animation Event
        /// open
        /// </summary>
        private void HalfOpenFinish()
        {
            ishalfopen = true;
            if (halfopenfinished != null)
            {
                halfopenfinished();
            }
        }


        #region FadeIn
        /// <summary>
        /// Hides the loading text, waits for a camera fade-in lasting fadetime, then activates the
        /// clear stage, enables the UI camera and starts the clear event.
        /// </summary>
        private IEnumerator IFade()
        {
            CameraFade.IsLoadingTextShow = false;

            yield return CameraFade.Start(CameraFade.Mode.In, fadetime);
            manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
            manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
            manager.GetUIManager.GetStageClear.EventStart();
        }
        #endregion

        /// <summary>
        /// All door animations go through here. Without an Animator each request turns into an
        /// immediate stage-clear fade.
        /// </summary>
        private void AnimationPlay(string animatag)
        {
            if (anima != null)
            {
                anima.Play(animatag);
            }
            else
            {
                manager.GetUIManager.GetStageClear.FadeStart();
            }
        }

        /// <summary>
        /// Called back by the stage-clear UI once its fade ends, as registered in Init.
        /// </summary>
        private void ClearButtonAnimaEnd()
        {
            manager.GetBgObj.ActiveStage("ステージクリア", "ステージクリア");
            manager.GetUIManager.GetUICamera.cachedCamera.enabled = true;
            manager.GetUIManager.GetStageClear.EventStart();
        }
    }
}
