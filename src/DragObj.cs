/*
 * Lets the mouse drag this object in the view camera's space while keeping the point that was
 * grabbed under the cursor.
 */
using UnityEngine;

public class DragObj : MonoBehaviour
{
    [SerializeField]
    private Transform cache;

    [SerializeField]
    private Camera viewcamera;

    private Vector3 screenpoint;

    private Vector3 offset;


    private void OnMouseDown()
    {
        // The screen depth of cache is reused as z, so the drag stays on the plane at that
        // distance from the camera.
        screenpoint = this.viewcamera.WorldToScreenPoint(cache.position);

        Vector3 v = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenpoint.z);
        // Storing the offset stops the object from jumping to center itself on the cursor.
        offset = transform.position-this.viewcamera.ScreenToWorldPoint(v);
    }

    private void OnMouseUp()
    {
    }

    private void OnMouseDrag()
    {
        Vector3 v = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenpoint.z);
        Vector3 pos = this.viewcamera.ScreenToWorldPoint(v)+offset;
        this.transform.position = pos;
    }

}
