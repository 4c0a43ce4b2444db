// Stand-in for NGUI's UIAnchor, UICamera, UIRoot, UIGrid and NGUITools.AddChild: objects placed, cameras found, touches delivered; nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// The anchor point is where the scene placed the object less the pixelOffset it had then (taken on the first
// update or Awake); AnchorUpdate puts the object at that point plus the current pixelOffset.
public class UIAnchor : MonoBehaviour
{
    public Vector2 pixelOffset;
    public bool runOnlyOnce = true;

    bool placed;
    Vector3 point;

    void Awake() => TakePoint();

    void Update()
    {
        AnchorUpdate();
        if (runOnlyOnce) enabled = false;
    }

    void TakePoint()
    {
        if (placed) return;
        placed = true;
        point = transform.localPosition - new Vector3(pixelOffset.x, pixelOffset.y, 0f);
    }

    public void AnchorUpdate()
    {
        TakePoint();
        transform.localPosition = new Vector3(point.x + pixelOffset.x, point.y + pixelOffset.y, transform.localPosition.z);
    }
}

// The UICamera names the camera that sees the UI. The first enabled one sends NGUI's touch messages: OnPress(true) to
// the object under a touch that begins, through the UICameras' cameras; when the touch ends, OnPress(false) to that
// object, then OnClick if the touch ended over it.
public class UICamera : MonoBehaviour
{
    readonly Dictionary<int, GameObject> pressed = new Dictionary<int, GameObject>();

    public Camera cachedCamera => GetComponent<Camera>();

    void Update()
    {
        var cameras = FindObjectsOfType<UICamera>().Where(c => c.enabled && c.cachedCamera != null).ToArray();
        if (cameras.FirstOrDefault() != this) return;
        var seen = cameras.Select(c => c.cachedCamera).ToArray();
        foreach (var t in Input.touches)
        {
            if (t.phase == TouchPhase.Began)
            {
                var go = pressed[t.fingerId] = Camera.ObjectUnder(t.position, seen);
                if (go) UnityHost.SendMessage(go, "OnPress", true);
            }
            else if ((t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) && pressed.Remove(t.fingerId, out var go) && go)
            {
                UnityHost.SendMessage(go, "OnPress", false);
                if (t.phase == TouchPhase.Ended && Camera.ObjectUnder(t.position, seen) == go) UnityHost.SendMessage(go, "OnClick");
            }
        }
    }

    // The camera of the first enabled UICamera.
    public static Camera mainCamera
    {
        get
        {
            var first = FindObjectsOfType<UICamera>().FirstOrDefault(c => c.enabled && c.cachedCamera != null);
            return first != null ? first.cachedCamera : null;
        }
    }
}

// Marks the top of an NGUI hierarchy.
public class UIRoot : MonoBehaviour { }

// Reposition lays the active children out in rows of maxPerLine (0: one row), left to right, rows downwards,
// cellWidth x cellHeight apart from the grid's origin, in the order of their names (ties keep their order).
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public void AddChild(Transform trans)
    {
        if (trans != null && trans.parent != transform) trans.SetParent(transform, false);
    }

    public void Reposition()
    {
        var children = transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.name, System.StringComparer.Ordinal).ToList();
        for (int i = 0; i < children.Count; i++)
        {
            int x = maxPerLine > 0 ? i % maxPerLine : i, y = maxPerLine > 0 ? i / maxPerLine : 0;
            children[i].localPosition = new Vector3(x * cellWidth, -y * cellHeight, children[i].localPosition.z);
        }
    }
}

public static class NGUITools
{
    // A copy of prefab under parent, on the parent's layer, at the parent's origin with no rotation and unit scale.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab, parent.transform);
        go.layer = parent.layer;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }
}
