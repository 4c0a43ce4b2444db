/*
 * Moves the object with the pointer through Unity's mouse callbacks: OnMouseDown records the gap
 * between the object and the pointer, OnMouseDrag keeps that gap while following the pointer and
 * can clamp the object inside rage's bounds, and OnMouseUp ends the drag. The istap flag ties the
 * three callbacks together. The isinit flag blocks all of them until Awake has stored the start
 * position that PositionInit restores. Listener events are raised only when objecttype is PARENT.
 */
using UnityEngine;
using System;
public class DragMoveObject : MonoBehaviour {
    [SerializeField] private ObjectType objecttype;
    [SerializeField] private Camera viewcamera;
    [SerializeField] private Transform self;
    [SerializeField] private Collider2D coll;
    [SerializeField] private Collider2D rage;
    [SerializeField] private bool limit_on=true;

    private Vector3 screen_point;
    private Vector3 offset;
    private bool istap;
    private bool isinit;
    private Vector3 initops;

    private readonly Vector3 VECTOR_ZERO = new Vector3(0, 0, 0);

    public event Func<bool> OnMouseDonwEvent;
    public event Action<DragMoveObject> OnMouseUpEvent;

    private enum ObjectType {
        PARENT,
        SELF
    }
    public bool IsColl {
        get {
            return coll.enabled;
        }
        set {
            coll.enabled = value;
        }
    }

    public Vector3 Position {
        get {
            return self.position;
        }
        set {
            self.position = value;
        }
    }
    public Vector3 LocalPosition {
        get {
            return self.localPosition;
        }
        set {
            self.localPosition = value;
        }
    }
    private void Awake()
    {
        initops = LocalPosition;
        isinit = true;
    }

    public void PositionInit() {
        // Clearing istap also ends any drag in progress silently, so OnMouseUpEvent is not raised.
        istap = false;
        LocalPosition = initops;
    }
    private void OnMouseDown()
    {
        if (!isinit) {
            return;
        }
        // A subscriber that returns false vetoes the drag; with no subscribers, or with objecttype
        // set to SELF, the drag always starts.
        if (objecttype == ObjectType.PARENT && OnMouseDonwEvent != null && !OnMouseDonwEvent.Invoke()) {
            return;
        }
        istap = true;
        Vector3 mousePosition = Input.mousePosition;
        // The object's own screen depth is reused so the pointer maps back onto the object's
        // plane.
        screen_point = viewcamera.WorldToScreenPoint(self.position);
        Vector3 pointerWorld = viewcamera.ScreenToWorldPoint(new Vector3(mousePosition.x, mousePosition.y, screen_point.z));
        // Keeping this offset stops the object's centre from jumping to the pointer on the first
        // drag frame.
        offset = self.position - pointerWorld;
    }
    private void OnMouseUp()
    {
        if (!istap || !isinit) {
            return;
        }
        istap = false;
        screen_point = VECTOR_ZERO;
        offset = VECTOR_ZERO;
        if (objecttype == ObjectType.PARENT && OnMouseUpEvent != null) {
            OnMouseUpEvent.Invoke(this);
        }
    }
    private void OnMouseDrag()
    {
        if (!istap || !isinit) {
            return;
        }
        Vector3 mousePosition = Input.mousePosition;
        Vector3 pointerScreen = new Vector3(mousePosition.x, mousePosition.y, screen_point.z);
        Vector3 dragPosition = viewcamera.ScreenToWorldPoint(pointerScreen);
        dragPosition.x += offset.x;
        dragPosition.y += offset.y;
        // Only x and y follow the pointer; z stays as it was.
        dragPosition.z = self.position.z;
        self.position = dragPosition;
        if (limit_on) {
            float halfColliderWidth = coll.bounds.size.x / 2;
            float halfColliderHeight = coll.bounds.size.y / 2;
            Vector3 position = self.position;
            // 範囲外にいる場合
            if (position.x + halfColliderWidth > rage.bounds.max.x) {
                // Each axis corrects only one side. For example, with a half width of 1 and a rage
                // max x of 5, a right edge past 5 puts x at 4.
                position.x = rage.bounds.max.x - halfColliderWidth;
            }
            else if (position.x - halfColliderWidth < rage.bounds.min.x) {
                position.x = rage.bounds.min.x + halfColliderWidth;
            }

            if (position.y + halfColliderHeight > rage.bounds.max.y) {
                position.y = rage.bounds.max.y - halfColliderHeight;
            }
            else if (position.y - halfColliderHeight < rage.bounds.min.y) {
                position.y = rage.bounds.min.y + halfColliderHeight;
            }

            self.position = position;
        }
    }
}
