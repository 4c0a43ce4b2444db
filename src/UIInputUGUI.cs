/*
 * Front end for a text-input dialog that works with either a legacy InputField or a TextMeshPro
 * field, preferring the legacy one when both are assigned. ValueChanged lets an OnValueChanged
 * handler rewrite each edit before it is written back to the field. EndEdit records the committed
 * text; in Hiragana mode it clears the field instead when the text isn't all hiragana. OnOK closes
 * the canvas and reports both values through OnEndEdit.
 */
using System;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class UIInputUGUI : MonoBehaviour
{
    enum InputType
    {
        Standard,
        Alphanumeric,
        Hiragana,
    }

    /// <summary>
    /// 入力系
    /// </summary>
    [SerializeField]
    InputType inputtype;

    /// <summary>
    /// Canvas管理
    /// </summary>
    [SerializeField]
    Canvas canvas;
    /// <summary>
    /// u input field
    /// </summary>
    [SerializeField]
    InputField input;
    /// <summary>
    /// TMP input field
    /// </summary>
    [SerializeField]
    TMP_InputField uiinput;

    /// <summary>
    /// A Func event with several handlers returns only the result of the last one invoked.
    /// </summary>
    public event Func<string, string> OnValueChanged;
    public event Action<string, string> OnEndEdit;


    public bool IsActive
    {
        get { return canvas.enabled; }
        set { canvas.enabled = value; }
    }


    /// <summary>
    /// The latest text after any OnValueChanged rewrite; it is compared with temp_endedit in OnOK.
    /// </summary>
    string temp_value;
    string temp_endedit;

    public void Init()
    {
        IsActive = false;

        if (input != null)
            input.text = string.Empty;
        else if (uiinput != null)
            uiinput.text = string.Empty;
    }

    /// <summary>
    /// 入力時
    /// </summary>
    /// <param name="value"></param>
    public void ValueChanged(string value)
    {
        temp_value = value;
        if (OnValueChanged!=null)
        {
            temp_value = OnValueChanged.Invoke(temp_value);
        }
        if (input != null)
            input.text = temp_value;
        else if (uiinput != null)
            uiinput.text = temp_value;
    }

    /// <summary>
    /// 入力確定
    /// </summary>
    /// <param name="value"></param>
    public void EndEdit(string value)
    {
        // Text that isn't hiragana is wiped from the field, and temp_endedit keeps its earlier
        // value.
        if (inputtype == InputType.Hiragana)
        {
            // ひらながならそのままを入力
            if (value.IsHiragana())
                temp_endedit = value;
            else
            {
                if (input != null)
                    input.text = string.Empty;
                else if (uiinput != null)
                    uiinput.text = string.Empty;
            }
        }
        else if (inputtype == InputType.Standard || inputtype == InputType.Alphanumeric)
            temp_endedit = value;
    }

    /// <summary>
    /// ok
    /// </summary>
    public void OnOK()
    {
        IsActive = false;
        // When both values match, the first argument is empty: typing "abc" and committing "abc"
        // reports ("", "abc"). Otherwise both values are passed on.
        if (temp_value == temp_endedit)
        {
            if (OnEndEdit != null)
                OnEndEdit(string.Empty, temp_endedit);
        }
        else
            if (OnEndEdit != null)
                OnEndEdit(temp_value, temp_endedit);
    }
}
