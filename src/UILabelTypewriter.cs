/*
 * Types content into an NGUI label one character at a time. It waits delaychars after each
 * character, delaynewline after a line break, and delaylast at the end. The Collider2D on the same
 * object is enabled during playback so clicks reach OnClick. A click while typing shows the full
 * text at once and marks it skipped. A click once skipped, or after typing has ended, clears the
 * label, disables the collider and fires unityevent.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class UILabelTypewriter : MonoBehaviour
{
    [SerializeField]
    UILabel label;

    [SerializeField]
    float delaychars = 0.05f;

    [SerializeField]
    float delaynewline = 1.0f;

    [SerializeField]
    float delaylast;

    [SerializeField]
    [TextArea]
    string content;

    [SerializeField]UnityEvent unityevent;

    bool isskip;
    public bool IsPlaying { get; private set; }
    Collider2D coll2d;

    void Awake()
    {
        // The object needs a Collider2D; it stays off until playback starts.
        coll2d = gameObject.GetComponent<Collider2D>();
        coll2d.enabled = false;
    }

    /// <summary>
    /// Play
    /// </summary>
    public void Play()
    {
        if (IsPlaying)
            return;
        IsPlaying = true;
        isskip = false;
        CoroutineCommon.Start(IPlay());
    }

    /// <summary>
    /// IPlay
    /// </summary>
    /// <returns></returns>
    IEnumerator IPlay()
    {
        coll2d.enabled = true;
        for (int i = 0; i < content.Length; i++)
        {
            char newchara = content[i];

            StringBuilder builder = new StringBuilder();
            // New characters are appended to whatever the label already holds, so existing text
            // stays in front.
            builder.Append(label.text);
            builder.Append(newchara);
            label.text = builder.ToString();

            if (newchara.ToString() != "\n")
                yield return CoroutineCommon.Wait(delaychars);
            else
                yield return CoroutineCommon.Wait(delaynewline);

            // Checked after each wait, so a skip ends the loop at the next character.
            if (isskip)
                yield break;
        }

        if (!isskip)
        {
            yield return CoroutineCommon.Wait(delaylast);
            IsPlaying = false;
            // Marking the run as skipped at the end makes the next click take the finishing branch
            // of OnClick.
            isskip = true;
        }
    }

    /// <summary>
    /// フェードアウト
    /// </summary>
    /// <param name="fadetime"></param>
    /// <returns></returns>
    public IEnumerator IFadeout(float fadetime)
    {
        // Uses unscaled real time, so the fade runs even when timeScale is 0.
        float starttime = Time.realtimeSinceStartup;
        float diff = Time.realtimeSinceStartup - starttime;
        float interval = fadetime;
        while (diff <= interval)
        {
            // Alpha falls linearly: with a fadetime of 2, alpha is 0.75 after 0.5 seconds. After
            // the loop it is set to exactly 0.
            float alpha = Mathf.Lerp(1,0,diff / interval);
            label.SetColor(alpha);
            yield return null;
            diff = Time.realtimeSinceStartup - starttime;
        }
        label.SetColor(0);
    }

    void OnClick()
    {
        if (isskip)
        {
            coll2d.enabled = false;
            label.text = string.Empty;
            unityevent.Invoke();
            return;
        }

        if (!IsPlaying)
            return;
        CoroutineCommon.Stop(IPlay());
        isskip = true;
        // A skip replaces the partial text with the whole content at once.
        label.text = content;
        IsPlaying = false;
    }
}
