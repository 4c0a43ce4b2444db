/*
 * Turns touches into calls on IObjEvent components each frame. InputUpdate skips everything when
 * the first touch lands on a UI-layer collider. Otherwise DeviceTapBg checks touches through the
 * background camera, and DeviceTapUp checks them through the up camera with a 2D or 3D hit test.
 * Every hit is dispatched by touch phase to ButtonDown, ButtonMove, ButtonUp or ButtonStay, and a
 * miss calls ButtonMoved to end a drag. pre_downevent, pre_dragevent and isdrag carry the pressed
 * and dragged targets across frames. istapdown and istapup stop repeated Left-type down and up
 * calls until the next frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InputEventTrigger : MonoBehaviour
{
    public enum TapEffectActive
    {
        OFF,
        ON,
    }

    public enum TapEffectTiming
    {
        Down,
        Release,
    }

    /// <summary>
    /// Layers that background touches may hit, used when no event is running.
    /// </summary>
    [SerializeField]
    LayerMask bgobjlayers;
    /// <summary>
    /// Layers allowed while IsEvent is true, both in the background and in 2D up-screen hits.
    /// </summary>
    [SerializeField]
    LayerMask eventlayers;
    [SerializeField]
    LayerMask upobjlayers;

    [SerializeField]
    private TapEffectActive tapeffectactive;

    [SerializeField]
    private TapEffectTiming tapeffecttiming;
    [SerializeField]
    ParticleSystem tapeffect;
    /// <summary>
    /// Number of particles emitted per tap effect.
    /// </summary>
    [SerializeField]
    private int emitcount;
    /// <summary>
    /// ゲームマネージャー
    /// </summary>
    BaseGameManager manager;

    /// <summary>
    /// TouchManagerで使います
    /// </summary>
    EscapeSystem.IObjEvent pre_dragevent;
    BgCamera bgcamera;
    UpCamera upcamera;
    Camera ui_camera;

    /// <summary>
    /// World-space positions of the latest touches, kept static so other classes can read them.
    /// With several touches, the last one processed wins.
    /// </summary>
    public static Vector3 BgTapPoint { get; private set; }
    public static Vector3 UpTapPoint { get; private set; }
    public static Vector3 UITapPoint { get; private set; }
    /// <summary>
    /// 動画や画像でUIタップアクションさせる為の制御
    /// true :: イベント中
    /// false :: なにもしていない
    /// </summary>
    public static bool IsEvent { get; set; }

    /// <summary>
    /// Must run before InputUpdate, because the cameras and manager used every frame are fetched
    /// here. It also clears the per-frame flags and IsEvent.
    /// </summary>
    public void Init(BaseGameManager _manager)
    {
        manager = _manager;
        istapdown = false;
        istapup = false;
        bgcamera = manager.GetCameraCon.GetBgCamera;
        upcamera = manager.GetCameraCon.GetUpCamera;

        ui_camera = manager.GetUIManager.GetUICamera.cachedCamera;
        if (tapeffectactive == TapEffectActive.ON)
        {
        }
        IsEvent = false;
    }

    public void InputUpdate()
    {
        UpdateButton();
    }

    /// <summary>
    /// タップ、離した際の一箇所エフェクト
    /// </summary>
    /// <param name="timing">起こすタイミング</param>
    /// <param name="tappoint">タップやリリースした位置</param>
    public void TapEffect(TapEffectTiming timing, Vector3 tappoint)
    {
        // Emits only when the effect is switched on, the configured timing matches the caller's,
        // and a particle system is assigned.
        if (tapeffectactive == TapEffectActive.ON && tapeffecttiming == timing && tapeffect != null)
        {
            var tpoint = tappoint;
            // The depth is forced to -1 whatever the camera conversion produced.
            tpoint.z = -1;
            tapeffect.transform.position = tpoint;
            tapeffect.Emit(emitcount);
        }
    }

    /// <summary>
    /// The loop breaks after the first touch, so only touch 0 is tested. The result is true only
    /// when a collider sits at that point and its layer is named "UI".
    /// </summary>
    public bool IsUIObject()
    {
        var touchcount = Input.touches.Length;
        if (touchcount == 0)
        {
            return false;
        }
        for (int touchno = 0; touchno < touchcount; touchno++)
        {
            var finger = Input.GetTouch(touchno);
            UITapPoint = ui_camera.ScreenToWorldPoint(new Vector3(finger.position.x, finger.position.y));
            break;
        }
        var coll = Physics2D.OverlapPoint(UITapPoint);
        if (coll != null)
        {
            return LayerMask.LayerToName(coll.gameObject.layer) == "UI";
        }
        return false;
    }

    private void UpdateButton()
    {
        if (IsUIObject()) return;
        DeviceTapBg();
        DeviceTapUp();
    }

    private void DeviceTapBg()
    {
        // During an event, background touches are tested against the event layers and the IsColl
        // lock below is bypassed.
        if (IsEvent)
        {
            // Update by DevieceMode
            var touchcount = Input.touches.Length;
            if (Input.touches.Length == 0)
            {
                return;
            }
            for (int touchno = 0; touchno < touchcount; touchno++)
            {
                var finger = Input.GetTouch(touchno);
                BgTapPoint = bgcamera.ScreenToWorldPoint(new Vector3(finger.position.x, finger.position.y));
                DeviceTap2D(BgTapPoint, finger, eventlayers);
            }
            return;
        }
        // -- ビットのハコを操作している時は
        //アニメーションでコリジョン切っているので不要かも
        //多重操作対策にもう一個 設けてみます
        if (manager.GetBgObj.IsColl)
        {
            // While the background object reports IsColl, background touches are ignored entirely.
            return;
        }

        // Update by DevieceMode
        var touchcount_ = Input.touches.Length;
        if (Input.touches.Length == 0)
        {
            return;
        }
        // Every touch is processed with its own phase, so two fingers can each press or release.
        for (int touchno = 0; touchno < touchcount_; touchno++)
        {
            var finger = Input.GetTouch(touchno);
            BgTapPoint = bgcamera.ScreenToWorldPoint(new Vector3(finger.position.x, finger.position.y));
            DeviceTap2D(BgTapPoint, finger, bgobjlayers);
        }
    }

    bool istapdown;
    bool istapup;

    private void DeviceTapUp()
    {
        // Up-screen input runs only while the up camera is active and the up screen is not locked.
        if (!upcamera.IsActive || manager.GetUpScreen.IsColl)
        {
            return;
        }
        // Update by DevieceMode
        var touchcount = Input.touches.Length;
        if (Input.touches.Length == 0)
        {
            return;
        }

        for (int touchno = 0; touchno < touchcount; touchno++)
        {
            var finger = Input.GetTouch(touchno);
            UpTapPoint = upcamera.ScreenToWorldPoint(new Vector3(finger.position.x, finger.position.y));
            // A 3D up camera uses a physics ray from the screen position; otherwise a 2D overlap
            // test is done at the converted world point.
            if (upcamera.cameratype == UpCamera.CameraType.Camera3D)
            {
                DeviceTap3D(finger);
            }
            else
            {
                DeviceTap2D(UpTapPoint, finger, upobjlayers);
            }
        }
    }

    /// <summary>
    /// Mouse counterpart of DeviceTap2D. Button-down is tested first, so the press frame is not
    /// also treated as a hold.
    /// </summary>
    private void MouseTap2D(Vector2 point, LayerMask hitedlayer)
    {
        var coll = Physics2D.OverlapPoint(point);
        if (coll != null)
        {
            var hit = Physics2D.Raycast(point, -Vector2.up, Mathf.Infinity);
            var hitobj = hit.collider.gameObject;
            var hetcollayer = 1 << hitobj.layer;

            if (MyExtention.HasFlag(hitedlayer.value, hetcollayer) || (IsEvent && MyExtention.HasFlag(eventlayers.value, hetcollayer)))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0))
                {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ButtonUp(hit.transform, point);
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    private void MouseTap3D(Vector3 point)
    {
        RaycastHit hit;
        // Takes a screen-space point, unlike MouseTap2D, which expects a world point.
        var ray = upcamera.ScreenPointToRay(point);
        var isHit = Physics.Raycast(ray, out hit, Mathf.Infinity);
        if (isHit)
        {
            var hitobj = hit.transform.gameObject;
            var hetcollayer = 1 << hitobj.layer;

            if (MyExtention.HasFlag(upobjlayers.value, hetcollayer))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    ButtonDown(hit.transform, point);
                }
                else if (Input.GetMouseButton(0))
                {
                    ButtonStay();
                    ButtonMove(hit.transform);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    ButtonUp(hit.transform, point);
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    private void DeviceTap2D(Vector3 point, Touch touch, LayerMask hitedlayer)
    {
        var coll = Physics2D.OverlapPoint(point);
        if (coll != null)
        {
            // The overlap only confirms that something is under the point. The target is taken
            // from a downward raycast starting at the point, not from coll.
            var hit = Physics2D.Raycast(point, -Vector2.up, Mathf.Infinity);
            var hitobj = hit.collider.gameObject;
            var hetcollayer = 1 << hitobj.layer;
            // Layer test by bit: a hit on layer 8 gives 1 << 8 = 256, which must be set in the
            // mask. While IsEvent is true, event layers are accepted as well.
            if (
                MyExtention.HasFlag(hitedlayer.value, hetcollayer) || (IsEvent && MyExtention.HasFlag(eventlayers.value, hetcollayer)))
            {
                // A canceled touch matches none of these branches and triggers nothing.
                if (touch.phase == TouchPhase.Began)
                {
                    ButtonDown(hit.transform, point);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    ButtonMove(hit.transform);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    ButtonUp(hit.transform, point);
                }
                else if (touch.phase == TouchPhase.Stationary)
                {
                    ButtonStay();
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    private void DeviceTap3D(Touch touch)
    {
        RaycastHit hit;
        var ray = upcamera.ScreenPointToRay(touch.position);
        var isHit = Physics.Raycast(ray, out hit, Mathf.Infinity);
        if (isHit)
        {
            var hitobj = hit.transform.gameObject;
            var hetcollayer = 1 << hitobj.layer;
            if (MyExtention.HasFlag(upobjlayers.value, hetcollayer))
            {
                if (touch.phase == TouchPhase.Began)
                {
                    ButtonDown(hit.transform, touch.position);
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    ButtonMove(hit.transform);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    ButtonUp(hit.transform, touch.position);
                }
                else if (touch.phase == TouchPhase.Stationary)
                {
                    ButtonStay();
                }
            }
            else
            {
                ButtonMoved();
            }
        }
        else
        {
            ButtonMoved();
        }
    }

    // 通常 Left
    private void ButtonDown(Transform other, Vector3 touchpos)
    {
        // While istapdown is set, further downs are ignored until IDownDetection clears it on the
        // next frame. With several touches beginning together, only the first Left-type press gets
        // through.
        if (istapdown)
        {
            return;
        }
        TapEffect(TapEffectTiming.Down, touchpos);

        var evn = other.gameObject.GetComponent<EscapeSystem.IObjEvent>();
        if (evn != null)
        {
            // Recorded even when the event refuses button-down, so ButtonStay can still reach it.
            pre_downevent = evn;
            if (evn.IsButtonDown)
            {
                if (evn.type == EscapeSystem.IObjEvent.Type.Left)
                {
                    istapdown = true;
                }
                evn.ButtonDown();
            }
        }
        if (istapdown)
        {
            StartCoroutine(IDownDetection());
        }
    }

    /// <summary>
    /// yield null resumes on the next frame, so the block lasts one frame.
    /// </summary>
    IEnumerator IDownDetection()
    {
        yield return null;
        istapdown = false;
    }

    private void ButtonUp(Transform other, Vector3 touchpos)
    {
        if (istapup)
        {
            return;
        }
        TapEffect(TapEffectTiming.Release, touchpos);

        // Drag state and both targets are cleared on every release, even when the hit object has
        // no event component.
        isdrag = false;
        pre_dragevent = null;
        pre_downevent = null;
        var evn = other.gameObject.GetComponent<EscapeSystem.IObjEvent>();
        if (evn != null)
        {
            if (evn.IsButtonUp)
            {
                if (evn.type == EscapeSystem.IObjEvent.Type.Left)
                {
                    istapup = true;
                }
                evn.ButtonUp();
            }
        }
        if (istapup)
        {
            StartCoroutine(IUpDetection());
        }
    }

    IEnumerator IUpDetection()
    {
        yield return null;
        istapup = false;
    }

    bool isdrag = false;
    /// <summary>
    /// When a drag crosses onto a different event, the previous one gets ButtonMoved before the new
    /// one becomes the drag target.
    /// </summary>
    private void ButtonMove(Transform other)
    {
        var evn = other.gameObject.GetComponent<EscapeSystem.IObjEvent>();
        if (evn != null)
        {
            if (pre_dragevent == null)
            {
                pre_dragevent = evn;
            }
            else
            {
                if (pre_dragevent != evn)
                {
                    pre_dragevent.ButtonMoved();
                    pre_dragevent = evn;
                }
            }
            isdrag = true;
            evn.ButtonMove();
        }
    }

    private void ButtonMoved()
    {
        // Acts only during a drag. A miss while merely pressing keeps pre_downevent.
        if (isdrag && (pre_dragevent != null))
        {
            isdrag = false;
            pre_dragevent.ButtonMoved();
            pre_dragevent = null;
            pre_downevent = null;
        }
    }

    EscapeSystem.IObjEvent pre_downevent;
    /// <summary>
    /// A hold goes to the pressed target when not dragging, and to the drag target while dragging.
    /// </summary>
    private void ButtonStay()
    {
        if (!isdrag && pre_downevent != null)
        {
            pre_downevent.ButtonStay();
        }
        else if (isdrag && pre_dragevent != null)
        {
            pre_dragevent.ButtonStay();
        }
    }
}
