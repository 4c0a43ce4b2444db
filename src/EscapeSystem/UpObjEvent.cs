/*
 * Attached to objects shown on the up screen, this component forwards touch callbacks (down, up,
 * move, moved, stay) to UnityEvents set in the inspector, and can play a scale pulse on press.
 * Init caches the colliders, sets type from eventtype and records the resting scale. When the
 * scale switch is on, ButtonDown starts the pulse and Update drives it through a grow phase and a
 * return phase, keeping the colliders disabled until it finishes. Renderer, SpriteRenderer and
 * save-data components are looked up on first access and cached. Animator helpers and the
 * manager-forwarding handlers at the end act only when their target exists.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using GameExtention;

namespace EscapeSystem
{
    /// <summary>
    /// UpScreenに表示するオブジェクトにアタッチする
    /// </summary>
    [AddComponentMenu("EscapeSystem/UpScreen/UpObjEvent")]
    public class UpObjEvent : BaseObject, IObjEvent
    {
        public enum EventType
        {
            オブジェクト2D,
            オブジェクト3D,
        }

        public enum ObjType
        {
            共通オブジェクト,
            固有オブジェクト,
        }

        public enum ScaleSwitch
        {
            OFF,
            ON
        }

        public enum EventOverWrite
        {
            NONE,
            ON,
        }

        /// <summary>
        /// Init maps オブジェクト3D to type 1 and any other value to 0.
        /// </summary>
        [SerializeField, HideInInspector] public EventType eventtype = EventType.オブジェクト3D;
        /// <summary>
        /// With ON, ButtonDown also starts the Update-driven scale pulse and disables the
        /// colliders. With OFF, ButtonDown only invokes downevent.
        /// </summary>
        [SerializeField] ScaleSwitch scaleswitch = ScaleSwitch.OFF;

        /// <summary>
        /// Read only by ITweenScale, which splits this time into two equal halves: 0.2 gives 0.1 s
        /// toward buttondown_value and 0.1 s back to one.
        /// </summary>
        [SerializeField] float buttondown_scaletime = 0.2f;
        [SerializeField] Vector3 buttondown_value = new Vector3(1.1f, 1.1f, 1f);
        [SerializeField] public EventOverWrite event_overwrite = EventOverWrite.ON;

        [SerializeField, HideInInspector] public ObjType objtype;

        /// <summary>
        /// タップダウン時に拡大させるかどうか
        /// </summary>
        [SerializeField] bool isbuttondown_scale = false;
        /// <summary>
        /// タップ時に呼ばれるイベンt
        /// </summary>
        [SerializeField] UnityEvent downevent, upevent, moveevent, movedevent, stayevent;

        [SerializeField, HideInInspector] public bool isfoldout = false;

        /// <summary>
        /// 検索用オブジェクトタグ
        /// </summary>
        [SerializeField] public string eventtag;

        /// <summary>
        /// Filled by EdiotrInit, or by Init when still unassigned.
        /// </summary>
        [SerializeField, HideInInspector] Collider coll;
        [SerializeField, HideInInspector] Collider2D coll2d;

        [SerializeField] Animator anima;
        [SerializeField] AddEventDelegate addevent;

        /// <summary>
        /// Set by Init: 1 for 3D objects, 0 for 2D.
        /// </summary>
        public int type { get; set; }


        public string ObjName {
            get { return CacheTransform.name; }
        }

        public Collider GetColl {
            get { return coll; }
        }

        public Collider2D GetColl2D {
            get { return coll2d; }
        }

        /// <summary>
        /// The getter prefers the 3D collider, so when both exist it reports only the 3D collider's
        /// state. It returns false when there is no collider. The setter writes to every collider
        /// present.
        /// </summary>
        public bool IsColl {
            get {
                if (GetColl != null) {
                    return GetColl.enabled;
                }
                if (GetColl2D != null) {
                    return GetColl2D.enabled;
                }
                return false;
            }
            set {
                if (GetColl != null) {
                    GetColl.enabled = value;
                }
                if (GetColl2D != null) {
                    GetColl2D.enabled = value;
                }
            }
        }

        Renderer render;

        /// <summary>
        /// The getter returns false when no Renderer is attached. The setter does nothing in that
        /// case.
        /// </summary>
        public bool IsRender {
            get {
                if (render == null) {
                    render = CacheGameObject.GetComponent<Renderer>();
                }
                return render != null && render.enabled;
            }
            set {
                if (render == null) {
                    render = CacheGameObject.GetComponent<Renderer>();
                }
                if (render != null) {
                    render.enabled = value;
                }
            }
        }

        public Renderer GetRender {
            get {
                if (render == null) {
                    render = CacheGameObject.GetComponent<Renderer>();
                }
                return render;
            }
        }

        SpriteRenderer spriterenderer;
        public SpriteRenderer GetSpriteRender {
            get {
                if (spriterenderer == null) {
                    spriterenderer = CacheGameObject.GetComponent<SpriteRenderer>();
                }
                return spriterenderer;
            }
        }

        public string SearchTag {
            get {
                return this.eventtag;
            }
        }

        public Transform GetTransform { get { return CacheTransform; } }
        public Vector3 Position { get { return GetTransform.position; } set { GetTransform.position = value; } }


        public T GetObjComponent<T>() where T : Component
        {
            return this.gameObject.GetComponent<T>();
        }

        SaveDataToObj savedata;
        public SaveDataToObj GetSaveData {
            get {
                if (savedata == null) {
                    savedata = this.GetObjComponent<SaveDataToObj>();
                }
                return savedata;
            }
        }

        /// <summary>
        /// タッチダウンになっているかどうか
        /// </summary>
        public bool IsButtonDown {
            get {
                // Counts only persistent, inspector-assigned listeners. This reports whether a
                // down handler is configured, not whether a touch is currently held.
                return downevent.GetPersistentEventCount() > 0;
            }
        }

        /// <summary>
        /// タッチアップになっているかどうか
        /// </summary>
        public bool IsButtonUp {
            get {
                return upevent.GetPersistentEventCount() > 0;
            }
        }

        /// <summary>
        /// エディタ時の初期化
        /// </summary>
        public void EdiotrInit()
        {
            // Unlike Init, this overwrites the cached references even when they are already set,
            // and also assigns the layer and the Animator.
            CacheGameObject.layer = LayerMask.NameToLayer("UpObj");
            coll = CacheGameObject.GetComponent<Collider>();
            coll2d = CacheGameObject.GetComponent<Collider2D>();
            anima = CacheGameObject.GetComponent<Animator>();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            if (coll == null) { coll = CacheGameObject.GetComponent<Collider>(); }
            if (coll2d == null) { coll2d = CacheGameObject.GetComponent<Collider2D>(); }
            type = eventtype == EventType.オブジェクト3D ? 1 : 0;

            // Stores the resting scale that the Update pulse returns to. ButtonDown captures it
            // again at each press.
            initscale = LocalScale;
        }

        /// <summary>
        /// 表示するかどうか
        /// </summary>
        /// <param name="isactive"></param>
        public void SetActive(bool isactive)
        {
            IsActive = isactive;
        }

        bool istween_start = false, istween_end = false;
        Vector3 initscale;
        float starttime;
        public void ButtonDown()
        {
            // A press is ignored, and downevent is not invoked, only while the switch is ON and
            // both tween flags are set together.
            if (istween_start && istween_end && scaleswitch == ScaleSwitch.ON)
            {
                return;
            }
            downevent.Invoke();
            if (scaleswitch == ScaleSwitch.ON)
            {
                // Colliders stay off for the whole pulse and are re-enabled in Update once the
                // return phase ends, which blocks further taps meanwhile.
                IsColl = false;
                istween_start = true;
                initscale = LocalScale;
                starttime = Time.realtimeSinceStartup;
            }
        }

        [SerializeField] float interval = 0.2f;
        [SerializeField] Vector3 tweenscale = Vector3.one;
        /// <summary>
        /// Uses realtimeSinceStartup, so the pulse runs at the same speed whatever Time.timeScale
        /// is. The grow phase lerps from initscale to tweenscale over interval seconds. The return
        /// phase then restarts the clock and lerps back over another interval. Example: with
        /// initscale (2,2,1), tweenscale one and interval 0.2, a diff of 0.1 gives (1.5,1.5,1).
        /// </summary>
        void Update()
        {
            if (scaleswitch == ScaleSwitch.ON)
            {
                if (istween_start)
                {
                    float diff = Time.realtimeSinceStartup - starttime;
                    if (diff <= interval)
                    {
                        LocalScale = Vector3.Lerp(initscale, tweenscale, diff / interval);
                    }
                    else
                    {
                        // Resetting the start time here makes the return phase measure its own
                        // interval rather than continuing from the grow phase.
                        starttime = Time.realtimeSinceStartup;
                        LocalScale = tweenscale;
                        istween_start = false;
                        // Setting istween_end in the same frame lets the block below begin the
                        // return phase immediately, at diff 0, which keeps the scale at
                        // tweenscale.
                        istween_end = true;
                    }
                }
                if (istween_end)
                {
                    float diff = Time.realtimeSinceStartup - starttime;
                    if (diff <= interval)
                    {
                        LocalScale = Vector3.Lerp(tweenscale, initscale, diff / interval);
                    }
                    else
                    {
                        LocalScale = initscale;
                        istween_end = false;
                        // Colliders come back only after both phases finish.
                        IsColl = true;
                    }
                }
            }
        }

        /// <summary>
        /// Read at the end of ITweenScale: when true, the colliders are left disabled. The flag is
        /// then cleared, so it affects one run only.
        /// </summary>
        public bool IsTweenStop
        {
            get; set;
        }
        /// <summary>
        /// Each step lerps from the current scale rather than a fixed start, so the scale closes in
        /// faster than linearly. It then snaps to the exact target at the end of each half.
        /// </summary>
        IEnumerator ITweenScale()
        {
            IsColl = false;
            float starttime = Time.realtimeSinceStartup;
            float diff = Time.realtimeSinceStartup - starttime;
            // Both the grow half and the return half use this same duration.
            float interval = buttondown_scaletime / 2f;
            while (diff <= interval) {
                LocalScale = Vector3.Lerp(LocalScale, buttondown_value, diff / interval);
                yield return null;
                diff = Time.realtimeSinceStartup - starttime;
            }
            LocalScale = buttondown_value;
            starttime = Time.realtimeSinceStartup;
            diff = Time.realtimeSinceStartup - starttime;
            while (diff <= interval) {
                LocalScale = Vector3.Lerp(LocalScale, Vector3.one, diff / interval);
                yield return null;
                diff = Time.realtimeSinceStartup - starttime;
            }
            // Returns to Vector3.one, not to initscale, so this pulse assumes a unit resting
            // scale.
            LocalScale = Vector3.one;
            if (!IsTweenStop)
            {
                IsColl = true;
            }
            IsTweenStop = false;
        }

        /// <summary>
        /// These handlers forward straight to their UnityEvent, with no scale or collider handling.
        /// </summary>
        public void ButtonUp()
        {
            upevent.Invoke();
        }
        public void ButtonMove()
        {
            moveevent.Invoke();
        }
        public void ButtonMoved()
        {
            movedevent.Invoke();
        }
        public void ButtonStay()
        {
            stayevent.Invoke();
        }

        /// <summary>
        /// アニメーション終了にイベントにコールバックを追加する
        /// </summary>
        /// <param name="callback"></param>
        public void SetAnimationEvent(EventDelegate.Callback callback)
        {
            // The AddEventDelegate is looked up on the Animator's object once and then cached. The
            // callback is silently dropped when neither is found.
            if (addevent == null && anima != null)
            {
                addevent = anima.GetComponent<AddEventDelegate>();
            }
            if (addevent == null)
            {
                return;
            }
            addevent.AddEvent(callback);
        }

        /// <summary>
        /// アニメーション開始
        /// </summary>
        /// <param name="animaname"></param>
        /// <param name="layer"></param>
        public void AnimaPlay(string animaname, int layer = 0)
        {
            if (anima != null)
            {
                // Restores speed to 1 before playing, so an animator whose speed was changed
                // elsewhere runs at normal speed.
                anima.speed = 1f;
                anima.Play(animaname, layer);
            }
        }
        /// <summary>
        /// アニメーションリセット
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="animaname"></param>
        public void AnimaReset(int layer, string animaname = "リセット")
        {
            if (anima != null)
            {
                // Normalized time 0 restarts the named state from its start. Speed is left
                // unchanged.
                anima.Play(animaname, layer, 0f);
            }
        }


        #region エディター関連メソッド

        /// <summary>
        /// Each handler takes one string so it can be bound as a UnityEvent call. It does nothing
        /// when no BaseGameManager instance exists.
        /// </summary>
        public void OnShowCommonText(string calltag)
        {
            if (Singleton<BaseGameManager>.Instance != null)
            {
                Singleton<BaseGameManager>.Instance.TextWindowShow_Common(calltag);
            }
        }

        public void OnShowStageText(string calltag)
        {
            if (Singleton<BaseGameManager>.Instance != null)
            {
                Singleton<BaseGameManager>.Instance.TextWindowShow_Stage(calltag);
            }
        }
        public void OnShowStageTextToEventTag(string calltag)
        {
            if (Singleton<BaseGameManager>.Instance != null)
            {
                // Passes this object's eventtag as the first argument, alongside the caller's tag.
                Singleton<BaseGameManager>.Instance.TextWindowShow(this.eventtag, calltag);
            }
        }
        public void OnBgUpShow(string uptag)
        {
            if (Singleton<BaseGameManager>.Instance != null)
            {
                Singleton<BaseGameManager>.Instance.stagebehavior.OnBgUpShow(uptag);
            }
        }

        public void OnItemUpShow(string uptag)
        {
            if (Singleton<BaseGameManager>.Instance != null)
            {
                Singleton<BaseGameManager>.Instance.GetUpScreen.Show(uptag);
            }
        }
        public void OnItemUpnoEventShow(string uptag)
        {
            if (Singleton<BaseGameManager>.Instance != null)
            {
                Singleton<BaseGameManager>.Instance.GetUpScreen.NoEventShow(uptag);
            }
        }
        #endregion
    }
}
