/*
 * Moves the test transform two units in a flick direction. OnDown records the press time and tap
 * point. OnRelease takes the normalized direction to the release point and snaps it to up, down,
 * left or right when its dot product with that axis is at least 0.75. Update starts the move when
 * the release came within interval of the press.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlickTest : MonoBehaviour
{
    [SerializeField]
    Transform test;
    bool isdown, isrelease, isflick;
    float interval;
    float starttime;
    Transform self;
    Vector3 tappoint, flickdir;
    public Vector3 Position { get { return test.position; } set { test.position = value; } }

    void Awake()
    {
        self = transform;
        // Ten times Time.deltaTime at Awake, so a 0.0167 s frame gives about 0.167 s.
        interval = Time.deltaTime * 10f;
    }
    void Update()
    {
        if (Time.realtimeSinceStartup - starttime <= interval && isrelease)
        {
            isrelease = false;
            EvnetStart();
            isflick = true;
        }
    }
    public void OnDown()
    {
        if (isdown)
        {
            return;
        }
        starttime = Time.realtimeSinceStartup;
        isdown = true;
        isrelease = false;
        tappoint = InputEventTrigger.BgTapPoint;
    }
    public void OnRelease()
    {
        if (isrelease)
        {
            return;
        }
        isrelease = true;
        isdown = false;
        // Refreshes input so that BgTapPoint holds the release position.
        Singleton<BaseGameManager>.Instance.GetInputEvent.InputUpdate();
        Vector3 dir = (InputEventTrigger.BgTapPoint - tappoint).normalized;
        float up = Vector3.Dot(dir, Vector3.up);
        float down = Vector3.Dot(dir, Vector3.down);
        float left = Vector3.Dot(dir, Vector3.left);
        float right = Vector3.Dot(dir, Vector3.right);
        // 0.75 admits directions within about 41 degrees of an axis. If none match, flickdir keeps
        // its previous value.
        if (up >= 0.75f)
        {
            flickdir = Vector3.up;
        }
        else if (down >= 0.75f)
        {
            flickdir = Vector3.down;
        }
        else if (left >= 0.75f)
        {
            flickdir = Vector3.left;
        }
        else if (right >= 0.75f)
        {
            flickdir = Vector3.right;
        }
    }
    void EvnetStart()
    {
        StartCoroutine(IEventStart());
    }
    IEnumerator IEventStart()
    {
        if (isflick)
        {
            yield break;
        }
        float movestarttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - movestarttime;
        float moveinterval = 1f;
        Vector3 target = Position + (flickdir * 2f);
        // Lerps from the current position each frame with t equal to elapsed time over one second,
        // so the motion eases out and ends at the target after about a second.
        while (diff <= moveinterval)
        {
            Position = Vector3.Lerp(Position, target, diff / moveinterval);
            diff = Time.realtimeSinceStartup - movestarttime;
            yield return null;
        }
        isflick = false;
        yield return null;
    }
}
