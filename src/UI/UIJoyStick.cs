/*
 * Virtual joystick. While a touch is held, from JoyStickDown until JoyStickUp, each Update moves
 * the knob to the pointer's world position and clamps it to a circle of maxradius around the
 * center. It then publishes the local offset divided by maxradius as Axis, so each component lies
 * in -1..1. Init must run first: it derives the radius from the background height and takes the UI
 * camera, and Update does nothing before that. If JoyStickEvent is set, it receives Axis on every
 * frame the knob is moved.
 */
using GameExtention;
using UI;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// UIJoy管理クラス
    /// </summary>
    public class UIJoyStick: BaseObject
    {
        public delegate void JoyStickEventDelegate(Vector2 axis);

        /// <summary>
        /// Fraction of the background height used as the knob's travel radius.
        /// </summary>
        [SerializeField, MyRange(0,1f)]float MAX_RADIUS_RATE = 0.35f;
        [SerializeField]UIBasicSprite joystick;
        [SerializeField]UIBasicSprite bgsprite;

        Camera ui_camera;
        /// <summary>
        /// 半径
        /// </summary>
        float maxradius;
        /// <summary>
        /// touch
        /// </summary>
        bool istouch;
        /// <summary>
        /// init
        /// </summary>
        bool isinit;

        /// <summary>
        /// 方向
        /// </summary>
        public Vector2 Axis { get; private set; }
        /// <summary>
        /// ジョイスティック情報
        /// </summary>
        public Transform JoyStickInfo { get { return joystick.cachedTransform; } }
        /// <summary>
        /// ジョイスティック情報
        /// </summary>
        public Transform JoyStickBgInfo { get { return bgsprite.cachedTransform; } }
        /// <summary>
        /// ジョイスティックのイベント
        /// </summary>
        public JoyStickEventDelegate JoyStickEvent{get;set;}

        /// <summary>
        /// Disabling the stick mid-drag drops the touch and recenters the knob, so no stale Axis is
        /// left behind.
        /// </summary>
        void OnDisable()
        {
            istouch = false;
            Axis = Vector2.zero;
            JoyStickInfo.localPosition = Vector3.zero;
        }

        public void Init()
        {
            Axis = Vector2.zero;
            // For example, a background 200 units high with a rate of 0.35 gives a radius of 70.
            maxradius = bgsprite.height * MAX_RADIUS_RATE;
            ui_camera = UICamera.mainCamera;
            isinit = true;

            if (IsActive)
                IsActive = false;
        }

        void Update()
        {
            if (!istouch || !isinit) return;
            DisplayConfirmation();
            Move();
        }

        public void JoyStickDown()
        {
            istouch = true;
        }
        /// <summary>
        /// ジョイスティックから指を離したとき中心へ
        /// </summary>
        public void JoyStickUp()
        {
            istouch = false;
            JoyStickInfo.localPosition = Vector3.zero;
        }

        void DisplayConfirmation()
        {
        }

        void Move()
        {
            // The stick only moves while its background is visible.
            if (!bgsprite.cachedGameObject.activeSelf) return;
            // マウスの情報をimgの位置にする
            Vector3 mousePos = ui_camera.ScreenToWorldPoint( Input.mousePosition);
            JoyStickInfo.position = mousePos;

            // 中心からの距離
            float distance = Vector3.Distance( Vector3.zero,JoyStickInfo.localPosition);

            // 最大半径以上にならないように
            if (distance > maxradius)
            {
                // Past the radius, the knob is put back on the circle at the same angle: a local
                // (140, 0) with a radius of 70 becomes (70, 0), so Axis is (1, 0).
                float rad = CalcRadian( Vector3.zero, JoyStickInfo.localPosition);
                Vector3 pos =  Vector3.zero;
                pos.x = maxradius * Mathf.Cos(rad);
                pos.y = maxradius * Mathf.Sin(rad);
                JoyStickInfo.localPosition = pos;
            }

            // Inside the radius, a local (35, -35) with a radius of 70 gives an Axis of (0.5,
            // -0.5).
            Vector3 axis = JoyStickInfo.localPosition;
            axis.x /= maxradius;
            axis.y /= maxradius;
            Axis = axis;

            // イベントに登録された関数を実行
            if (JoyStickEvent != null)
                JoyStickEvent(Axis);
        }

        float CalcRadian(Vector3 from, Vector3 to)
        {
            float dx = to.x - from.x;
            float dy = to.y - from.y;
 
            // 角度計算
            return Mathf.Atan2(dy, dx);
        }
    }

}
