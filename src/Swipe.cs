/*
 * Detects a swipe on this object's collider and raises one direction event. A press stores the
 * world position under the pointer. Release, or leaving the collider, computes the delta once,
 * guarded by limiter, and Check picks the dominant axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class Swipe : MonoBehaviour {

    [SerializeField]
    UnityEngine.Events.UnityEvent swipe_start, swipe_up, swipe_down, swipe_left, swipe_right;
    [SerializeField]
    float threshold = 0.1f;

    [SerializeField]
    Camera camera;
    Vector3 start_pos, end_pos, direction;
    /// <summary>
    /// Set on press and cleared in Check, so a release after an exit does not fire a second time.
    /// </summary>
    bool limiter;

    Vector3 dir_zero = new Vector3(0, 0, 0);

    void OnMouseDown()
    {
        start_pos = camera.ScreenToWorldPoint(Input.mousePosition);
        limiter = true;
    }

    void OnMouseUp()
    {
        if (limiter == true)
        {
            end_pos = camera.ScreenToWorldPoint(Input.mousePosition);
            direction = end_pos - start_pos;
            Check();
        }
    }

    void OnMouseExit()
    {
        if (limiter == true)
        {
            end_pos = camera.ScreenToWorldPoint(Input.mousePosition);
            direction = end_pos - start_pos;
            Check();
        }
    }


    void Check()
    {
        limiter = false;

        float dir_x = Mathf.Abs(direction.x);
        float dir_y = Mathf.Abs(direction.y);
        // The larger axis wins and must exceed threshold in world units. With threshold 0.1, a
        // delta of (0.3, 0.1) fires right and (0.05, 0.02) fires nothing; equal axes fire nothing.
        if (dir_y < dir_x && threshold < dir_x)
        {
            if (0 < direction.x)
            {
                if (swipe_right != null) swipe_right.Invoke();
            }
            else
            {
                if (swipe_left != null) swipe_left.Invoke();
            }
        }
        else if (dir_x < dir_y && threshold < dir_y)
        {
            if (0 < direction.y)
            {
                if (swipe_up != null) swipe_up.Invoke();
            }
            else
            {
                if (swipe_down != null) swipe_down.Invoke();
            }
        }
        Reset();
    }

    void Reset()
    {
        // Zeroes the stored points so the next press starts fresh.
        start_pos = dir_zero;
        end_pos = dir_zero;
        direction = dir_zero;
    }

}
