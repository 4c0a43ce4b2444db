/*
 * Collects Unity log messages into a list and shows them in a UI Text label, coloured by severity
 * and filtered by toggleable type flags. Each incoming message becomes a Logobj that fixes its
 * colour and category once. Every new message or filter toggle then clears the label and rebuilds
 * it from the whole list, so the cost grows with the number of stored messages. The viewer camera
 * and the component itself start switched off in Awake.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;
using System.Text;

public class LogMessage : MonoBehaviour
{
    /// <summary>
    /// Bit flags so the three categories can be shown in any combination; ALL is 7, with all three
    /// bits set.
    /// </summary>
    [System.FlagsAttribute]
    public enum ShowFlag
    {
        NORMAL = 1 << 0,
        WARNING = 1 << 1,
        ERR = 1 << 2,
        ALL = NORMAL | WARNING | ERR
    }

    private static string COLOR_RED_TAG = "<color=red>";
    private static string COLOR_YELLOW_TAG = "<color=yellow>";
    private static string COLOR_WHITE_TAG = "<color=white>";
    private static string COLOR_CLOSE_TAG = "</color>";

    public class Logobj
    {
        private string text;

        public Logobj(string condition, string stacktrace, UnityEngine.LogType type)
        {
            text = ColorFormat(condition, stacktrace, type);
        }

        public string Text
        {
            get { return text; }
        }

        public bool IsNormal { get { return !IsError && !IsWarnig; } }

        public bool IsError { get; private set; }

        public bool IsWarnig { get; private set; }

        /// <summary>
        /// Sets at most one of IsError and IsWarnig, so every entry falls in exactly one category.
        /// A Warning "low fps" yields "&lt;color=yellow&gt;low fps&lt;/color&gt;", while an
        /// Exception that has a stack trace shows the trace in red instead of the message.
        /// </summary>
        private string ColorFormat(string condition, string stacktrace, UnityEngine.LogType type)
        {
            var text = condition;
            var color = string.Empty;

            switch (type)
            {
                case LogType.Error:
                case LogType.Assert:
                case LogType.Exception:
                    color = COLOR_RED_TAG;
                    IsError = true;
                    break;

                case LogType.Warning:
                    color = COLOR_YELLOW_TAG;
                    IsWarnig = true;
                    break;

                default:
                    color = COLOR_WHITE_TAG;
                    break;
            }

            //スタックトレースがある場合はそちらを優先する
            if (!string.IsNullOrEmpty(stacktrace) && IsError)
            {
                text = stacktrace;
            }


            //テキストに色情報を加える - Adds color information to the text.
            return string.Format("{0}{1}{2}", color, text, COLOR_CLOSE_TAG);
        }
    }

    /// <summary>
    /// ログテキストラベル
    /// </summary>
    [SerializeField]
    private UnityEngine.UI.Text loglabel;

    [SerializeField]
    private Camera viewcamera;

    /// <summary>
    /// LogDelete asks this fitter to lay out again after the label is cleared, so the fitted size
    /// follows the new text.
    /// </summary>
    private ContentSizeFitter contents_filter;

    private ShowFlag showflag = ShowFlag.ALL;

    //LogMessageSystemを出すかどうか
    private bool isshow = false;


    //表示内のログを格納する
    private List<Logobj> logs = new List<Logobj>();

    private static LogMessage instance;

    //-------------------------------
    // Funcの定義
    //-------------------------------
    private static LogMessage GetInstance()
    {
        if (instance == null)
        {
            // Finds an existing LogMessage in the loaded scenes; when none exists it warns and
            // returns null without caching anything.
            instance = (LogMessage)FindObjectOfType(typeof(LogMessage));

            if (instance == null)
            {
                Debug.LogWarning(typeof(LogMessage) + " is nothing");
                return null;
            }
        }

        return instance;
    }

    private bool CheckInstance()
    {
        if (instance == null)
        {
            instance = this;
            return true;
        }
        else if (GetInstance() == this)
        {
            return true;
        }
        // A second LogMessage destroys its whole GameObject, keeping the first instance
        // registered.
        Destroy(gameObject);
        return false;
    }
    //-------------------------------
    //Unity標準で実装されているメソッド
    //-------------------------------
    void Awake()
    {
        viewcamera.gameObject.SetActive(false);
        contents_filter = loglabel.GetComponent<ContentSizeFitter>();
        Application.logMessageReceived += OnLogMessage;
        //Activeを切ることでUpdateと処理を封じる
        enabled = false;
    }

    void OnDestroy()
    {
        Application.logMessageReceived -= OnLogMessage;
    }

    void OnLogMessage(string condition, string stacktrace, UnityEngine.LogType type)
    {
        // Messages with an empty condition are dropped even if they carry a stack trace.
        if (string.IsNullOrEmpty(condition))
        {
            return;
        }

        var log = new Logobj(condition, stacktrace, type);

        logs.Add(log);
        LogShow();
    }

    public void OnLog()
    {
        ShowFlagSwitch(ShowFlag.NORMAL);
    }

    public void OnLogWarning()
    {
        ShowFlagSwitch(ShowFlag.WARNING);
    }

    public void OnLogErr()
    {
        ShowFlagSwitch(ShowFlag.ERR);
    }

    private void ShowFlagSwitch(ShowFlag value)
    {
        // Toggles one bit: from ALL (7), OnLogWarning clears WARNING to give 5 (NORMAL|ERR), and a
        // second call sets it back to 7.
        var hasflag = showflag.HasFlag(value);
        if (hasflag)
        {
            showflag &= ~value;
        }
        else
        {
            showflag |= value;
        }
       
        LogShow();
    }

    void LogShow()
    {
        LogDelete();
        var sb = new StringBuilder();
        for (int i = 0; i < logs.Count; i++)
        {
            // The categories are exclusive, so each entry is appended at most once, in arrival
            // order.
            if (showflag.HasFlag(ShowFlag.NORMAL) && logs[i].IsNormal)
            {
                sb.AppendLine(logs[i].Text);
            }

            if (showflag.HasFlag(ShowFlag.WARNING) && logs[i].IsWarnig)
            {
                sb.AppendLine(logs[i].Text);
            }

            if (showflag.HasFlag(ShowFlag.ERR) && logs[i].IsError)
            {
                sb.AppendLine(logs[i].Text);
            }
        }
        loglabel.text = sb.ToString();
    }

    public void LogShowSwitch()
    {
        isshow = !isshow;
        viewcamera.gameObject.SetActive(isshow);
    }

    public void LogDelete()
    {
        loglabel.text = string.Empty;
        contents_filter.SetLayoutHorizontal();
        contents_filter.SetLayoutVertical();
    }
}
