/*
 * Plays scripted conversations in a text window. A show call stops any running playback, then
 * starts one of three coroutines that fetch lines by level tag and call tag from the text asset
 * and show them one at a time. Before each line, the OnTextWindowSetting delegate
 * (TextWindowSetting after Init) sets font color, character art, label, name plate and typing
 * speed. Text is typed character by character when that speed is positive and shown whole
 * otherwise; OnSend either finishes the typing or, once a line is shown, clears IsWait so the
 * coroutine moves on. Start and end hooks on the conversation and on each line run around the
 * text, and the normal and event paths hide the bottom toolbar during playback and show it again
 * afterward unless IsLock is set.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UI.TextWindowExtention.Option;
using UI.TextWindowExtention.Chara;

namespace UI
{
  public class UITextWindow : MonoBehaviour,IUIObject
  {
    //テキスト正規化
    [SerializeField]
    SwitchType text_correct;
    [SerializeField]
    GameObject body;
    [SerializeField]
    UITextWindowNamePlate nameplate;
    [SerializeField]
    UITextWindowLabel windowlabel;
    [SerializeField]
    EscapeSystem.TextDataAsset textasset;
    [SerializeField]
    UITextWindowChara chara;
    [SerializeField]
    Collider2D sendbutton;

    /// <summary>
    /// Called with each line before that line's hooks run; Init points it at TextWindowSetting, and
    /// a null value skips per-line setup.
    /// </summary>
    public TextWindowSetting OnTextWindowSetting;

    /// <summary>
    /// Init replaces this only when it is passed a non-null manager; ISendText and BackGUIActive
    /// need it set, while the event and stop paths check it for null.
    /// </summary>
    BaseGameManager manager;
    /// <summary>
    /// Parent object of the window label, looked up and cached on first use of IsWindow.
    /// </summary>
    GameObject window;
    UIWindowLabelChange labelchange;
    [SerializeField]
    Color normalfont_color;

    [SerializeField]
    ErrorLog errorlog;

    /// <summary>
    /// Per-character delay in seconds for the current line. A positive value types the line out; it
    /// is reset to -1 once each line is fully shown, so that OnSend advances instead of skipping.
    /// </summary>
    float sendspeed;

    /// <summary>
    /// Panel that shows a message log; OnErrorLogClose empties and hides it.
    /// </summary>
    [Serializable]
    public class ErrorLog
    {
      [SerializeField]
      GameObject body;
      [SerializeField]
      UILabel log;

      public bool IsActive { get { return body.activeSelf; } set { body.SetActive(value); } }
      public string Text { get { return log.text; } set { log.text = value; } }
    }

    /// <summary>
    /// True while a fully shown line waits for the player; the coroutines block on it until OnSend
    /// or OnWaitEnd clears it.
    /// </summary>
    public bool IsWait { get; private set; }
    /// <summary>
    /// Hiding the whole window also hides every character image, so none are left visible on the
    /// next show.
    /// </summary>
    public bool IsActive
    {
      get { return body.activeSelf; }
      set
      {
        body.SetActive(value);
        if(!value)
          chara.AllDisable();
      }
    }
    /// <summary>
    /// Toggles the inner window (the label's parent). Turning it off also empties both labels and
    /// hides the character images.
    /// </summary>
    public bool IsWindow
    {
      get
      {
        if(window == null)
          window = windowlabel.transform.parent.gameObject;

        return window.activeSelf;
      }
      set
      {
        if(window == null)
          window = windowlabel.transform.parent.gameObject;

        window.SetActive(value);
        if(!value)
        {
          windowlabel.Label = string.Empty;
          nameplate.Label = string.Empty;
          chara.AllDisable();
        }
      }
    }
    public bool IsSendButton
    {
      get { return sendbutton.gameObject.activeSelf; }
      set { sendbutton.gameObject.SetActive(value); }
    }
    /// <summary>
    /// Enables the send button's collider separately from its visibility; OnSend turns it off
    /// during typing so that only one skip is taken.
    /// </summary>
    public bool IsSendButtonColl
    {
      get { return sendbutton.enabled; }
      set { sendbutton.enabled = value; }
    }

    /// <summary>
    /// Set by OnSend during typing so the typing loop shows the whole line; the loop clears it once
    /// it has been consumed.
    /// </summary>
    public bool IsSend { get; private set; }
    /// <summary>
    /// When set, keeps the bottom toolbar hidden at the end of a normal or event conversation;
    /// every playback clears it on finishing.
    /// </summary>
    public bool IsLock { get; set; }
    public bool IsSendShow { get; set; }

    public EscapeSystem.TextDataAsset GetData { get { return textasset; } }
    /// <summary>
    /// Number of lines in the current conversation; each advancing tap in OnSend decrements it.
    /// </summary>
    public int IsTalkCount { get; private set; }

    public bool IsBgUpCloseButton { get { return manager.GetUIManager.ToolBar.Bottombar.BgUpClose.IsActive; } }

    /// <summary>
    /// Re-selects the active label, stops and hides any playback in progress, clears both labels
    /// and hooks TextWindowSetting in as the per-line setup. Passing null keeps the previous
    /// manager.
    /// </summary>
    public void Init(BaseGameManager manager)
    {
      if(manager != null)
      {
        this.manager = manager;
      }

      SerifLabelChange();

      // The parameterless local StopCoroutine, which also resets the send button and shows the
      // toolbar.
      if(IsActive)
      {
        StopCoroutine();
        IsActive = false;
      }
      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;

      OnTextWindowSetting = TextWindowSetting;
    }

    /// <summary>
    /// Asks the UIWindowLabelChange on this object, if there is one, for the label matching the
    /// current character mode. The name plate and character panel then redo their display for that
    /// mode.
    /// </summary>
    public void SerifLabelChange()
    {
      if(labelchange == null)
      {
        labelchange = gameObject.GetComponent<UIWindowLabelChange>();
      }
      if(labelchange != null)
      {

        windowlabel = labelchange.Label;
        windowlabel.IsActive = true;
        nameplate.PlateChange();
        chara.ReShow();
      }
    }

    /// <summary>
    /// 開始する(その前にとめる)
    /// </summary>
    /// <param name="leveltag"></param>
    /// <param name="calltag"></param>
    public Coroutine OnShow(string leveltag, string calltag)
    {
      // If both tags equal the cached pair, nothing restarts and null is returned; otherwise the
      // pair is cached and a new playback begins.
      if(cache_leveltag == leveltag && cache_calltag == calltag)
      {
        return null;
      };

      cache_leveltag = leveltag;
      cache_calltag = calltag;

      // Ends any running playback and resets the send button and toolbar before the new playback
      // starts.
      StopCoroutine();

      if(nowmethod == null)
      {
        // Default overload: manual advance, send button shown after each line, no extra wait.
        nowmethod = ISendText( false, leveltag, calltag, true, -1f );
      }
      return StartCoroutine( nowmethod );
    }

    /// <summary>
    /// 開始する(ボタンの表示状態も指定できる)
    /// </summary>
    /// <param name="leveltag"></param>
    /// <param name="calltag"></param>
    /// <param name="issendbutton"></param>
    public Coroutine OnShow( string leveltag, string calltag, bool issendbutton)
    {
      if(cache_leveltag == leveltag && cache_calltag == calltag)
      {
        return null;
      };

      cache_leveltag = leveltag;
      cache_calltag = calltag;

      StopCoroutine();

      if(nowmethod == null)
      {
        // issendbutton only decides whether the advance button reappears after each line finishes.
        // During typing, the button is shown whenever sendspeed is positive and the upper screen
        // is closed.
        nowmethod = ISendText(false, leveltag, calltag, issendbutton, -1f);
      }
      return StartCoroutine(nowmethod);
    }
    /// <summary>
    /// 開始する(waittimeも指定できる,今は-1fで動作しているので)
    /// </summary>
    /// <param name="leveltag"></param>
    /// <param name="calltag"></param>
    public Coroutine OnShow( string leveltag, string calltag ,float waittime)
    {
      if(cache_leveltag == leveltag && cache_calltag == calltag)
      {
        return null;
      };

      cache_leveltag = leveltag;
      cache_calltag = calltag;

      StopCoroutine();

      if(nowmethod == null)
      {
        // A positive waittime adds that many seconds after each line is shown and before its end
        // hooks run; -1 adds none.
        nowmethod = ISendText(false, leveltag, calltag, true, waittime);
      }
      return StartCoroutine(nowmethod);
    }

    /// <summary>
    /// 開始する(isautoのみバージョン)
    /// </summary>
    /// <param name="isauto"></param>
    /// <param name="leveltag"></param>
    /// <param name="calltag"></param>
    public Coroutine OnShow( bool isauto ,string leveltag,string calltag)
    {
      if(cache_leveltag == leveltag && cache_calltag == calltag)
      {
        return null;
      };

      cache_leveltag = leveltag;
      cache_calltag = calltag;

      StopCoroutine();

      if(nowmethod == null)
      {
        // In auto mode no send button is shown and no tap is awaited, so each line lasts one frame
        // plus any waittime; the closing hooks and hiding of the window are also skipped.
        nowmethod = ISendText( isauto,leveltag, calltag, true, -1f );
      }
      return StartCoroutine( nowmethod );
    }

    /// <summary>
    /// 開始する(ゲームオーバー制御専用バージョン)
    /// </summary>
    /// <param name="leveltag"></param>
    /// <param name="calltag"></param>
    public Coroutine OnGameOutShow( string leveltag, string calltag )
    {
      if(cache_leveltag == leveltag && cache_calltag == calltag)
      {
        return null;
      };

      cache_leveltag = leveltag;
      cache_calltag = calltag;

      StopCoroutine();

      if(nowmethod == null)
      {
        // The game-over path uses IGameOutSendText, which has no placeholder fallback and never
        // touches the toolbar.
        nowmethod = IGameOutSendText(leveltag, calltag);
      }
      return StartCoroutine(nowmethod);
    }

    /// <summary>
    /// Overloads MonoBehaviour.StopCoroutine, and the call inside goes to the base IEnumerator
    /// overload. If a playback is tracked, it stops it and hides the window. In every case it then
    /// disables the send button and collider, clears IsSend, and shows the bottom toolbar when a
    /// manager is set.
    /// </summary>
    void StopCoroutine()
    {
      if(nowmethod != null)
      {
        StopCoroutine(nowmethod);
        nowmethod = null;
        IsActive = false;
      }
      IsSendButtonColl = false;
      IsSendButton = false;
      IsSend = false;

      if(manager != null)
      {
        manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
      };
    }

    /// <summary>
    /// Puts the full line into the label, replacing any typed-out part. When text_correct is ON
    /// this goes through the label's WrapTextConvert; otherwise the text is assigned directly.
    /// </summary>
    void TextCorrect(string text)
    { 
      if(text_correct == SwitchType.ON)
      {
        windowlabel.GetLabel.WrapTextConvert(text);
      }
      else
      {
        windowlabel.Label = text;
      }
    }
    /// <summary>
    /// The playback coroutine currently running, or null; kept so that StopCoroutine can stop it.
    /// </summary>
    IEnumerator nowmethod;
    /// <summary>
    /// Tags of the last accepted show call, which the show methods compare against to ignore a
    /// repeat; playback start and the close methods clear them.
    /// </summary>
    string cache_leveltag;
    string cache_calltag;
    //************************************
    // 開始命令
    //************************************
    IEnumerator ISendText(bool isauto,string leveltag, string calltag, bool issendbutton, float waittime)
    {
      // Clears the duplicate guard as soon as playback begins, so a later call with the same tags
      // restarts the conversation.
      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;

      var isemptydata = false;
      // A missing conversation is logged and replaced by a shared placeholder entry. isemptydata
      // then makes each line append the requested tags for the player to see.
      var textdatas = textasset.GetTextData( leveltag, calltag );
      if(textdatas == null)
      {
        isemptydata = true;

        var str = "テキストデータがありません！！\n[" + leveltag + "]の" + "[" + calltag + "]";
        Debug.LogWarning( str );

        textdatas = textasset.GetTextData( "共通", "テキストデータなし" );
      }

      IsTalkCount = textdatas.dataobjs.Count;

      if(!IsActive)
      {
        IsActive = true;
      }

      // While the upper screen is up, or else while manager.IsBgUp holds, the matching close
      // button on the bottom bar is hidden during playback; BackGUIActive resets these buttons at
      // the end.
      if(manager.GetUpScreen.IsUp)
      {
        manager.GetToolBar.Bottombar.UpClose.IsActive = false;
      }
      else if(manager.IsBgUp)
      {
        manager.GetToolBar.Bottombar.BgUpClose.IsActive = false;
      }

      // Example: with the upper screen closed and IsBgUp true, the line above has just hidden
      // BgUpClose, so IsBgUpCloseButton is false and the toolbar is hidden here too.
      if(!manager.GetUpScreen.IsUp && !IsBgUpCloseButton)
      {
        manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, false);
      }


      //スタートタグのメソッド呼び出し
      if(textdatas.start.action != null)
      {
        // The conversation start hook is cleared after its call, so it runs only once on this data
        // object.
        textdatas.start.action();
        textdatas.start.action = null;
      }
      //コールドで作れる命令を全員ひとつづつ呼び出しできるように
      if(textdatas.start.ienumerator != null)
      {
        // The start coroutine runs to completion before the first line appears.
        yield return StartCoroutine( textdatas.start.ienumerator() );
        textdatas.start.ienumerator = null;
      }

      for(int i = 0 ; i < textdatas.dataobjs.Count ; i++)
      {
        EscapeSystem.TextDataAsset.DataObj textdata = textdatas.dataobjs[i];

        if(OnTextWindowSetting != null)
        {
          // Per-line setup; with TextWindowSetting this also sets sendspeed for this line.
          OnTextWindowSetting( textdata );

        }

        if(textdata.start.action != null)
        {
          textdata.start.action();
          textdata.start.action = null;
        }
        if(textdata.start.ienumerator != null)
        {
          yield return StartCoroutine( textdata.start.ienumerator() );
          textdata.start.ienumerator = null;
        }

        //一文字ずつ送信
        if(sendspeed > 0f)
        {
          // The send button appears during typing so that a tap can skip it, except in auto mode
          // or while the upper screen is up.
          if(!manager.GetUpScreen.IsUp && !isauto)
          {
            IsSendButton = true;
          };

          // Each pass appends one character, then waits sendspeed seconds. With 0.05 and a
          // 20-character line, typing takes about one second unless a tap sets IsSend, which
          // replaces the partial text with the whole line and stops the loop.
          for(int s = 0 ; s < textdata.text.Length ; s++)
          {
            var charstr = textdata.text[s].ToString();
            windowlabel.Label += charstr;

            yield return new WaitForSeconds( sendspeed);

            if(IsSend)
            {
              //タップで一気に文字送り
              TextCorrect( textdata.text );
              break;
            }
          }
          // IsSend is consumed here. If typing ran to the end, the line is set again through
          // TextCorrect, so the label ends with the same result either way.
          if(IsSend)
          {
            IsSend = false;
          }
          else
          {
            TextCorrect( textdata.text );
          }
        }
        else
        {
          TextCorrect( textdata.text );
        }

        // Marks the line as shown and drops sendspeed to -1 so the next OnSend advances, then
        // waits one frame before re-enabling the send collider.
        IsWait = true;
        sendspeed = -1f;
        yield return null;

        // Outside auto mode the collider is re-enabled so a tap can advance; the button itself is
        // shown only when issendbutton is true.
        if(!isauto && i <= textdatas.dataobjs.Count - 1)
        {
          IsSendButtonColl = true;
        }
        if(issendbutton && !isauto && i <= textdatas.dataobjs.Count - 1)
        {
          IsSendButton = true;
        }
        if(waittime > 0f)
        {
          yield return new WaitForSeconds( waittime );
        }

        // The line's end hooks run after the text is shown but before the tap is awaited.
        if(textdata.end.action != null)
        {
          textdata.end.action();
          textdata.end.action = null;
        }
        if(textdata.end.ienumerator != null)
        {
          yield return StartCoroutine( textdata.end.ienumerator() );
          textdata.end.ienumerator = null;
        }
        // In manual mode, the missing-tag note is appended when falling back, the coroutine blocks
        // until OnSend or OnWaitEnd clears IsWait, and then the label is emptied for the next
        // line.
        if(!isauto)
        {
          if(isemptydata)
          {
            windowlabel.Label += "\n[01DF74][" + leveltag + "]の[" + calltag + "]";
          };

          yield return new WaitWhile( () => IsWait );

          windowlabel.Label = string.Empty;
        }
      }

      // After the last line the upper screen is closed or, when manager.IsBgUp holds,
      // manager.OnBgUpClose is called.
      if(manager.GetUpScreen.IsUp)
      {
        manager.GetUpScreen.Close();
      }
      else if(manager.IsBgUp)
      {
        manager.OnBgUpClose();
      }

      // The toolbar is restored unless IsLock is set; IsLock is then cleared, so it affects only
      // one conversation.
      if(!IsLock)
      {
        manager.GetUIManager.ToolBar.IsToolBarActive(ToolBarType.Bottom, true);
      }
      IsLock = false;


      // Auto mode skips the conversation end hooks and leaves the window active.
      if(!isauto)
      {
        if(textdatas.end.action != null)
        {
          textdatas.end.action();
          textdatas.end.action = null;
        }
        if(textdatas.end.ienumerator != null)
        {
          yield return StartCoroutine( textdatas.end.ienumerator() );
          textdatas.end.ienumerator = null;
        }

        cache_leveltag = string.Empty;
        cache_calltag = string.Empty;
        IsActive = false;
      }
      // Runs in both modes to reset the close buttons touched at the start.
      BackGUIActive();
    }

    //************************************
    // イベント専用命令
    //************************************

    /// <summary>
    /// 開始する(イベント専用)
    /// </summary>
    /// <param name="leveltag"></param>
    /// <param name="calltag"></param>
    public Coroutine OnEventShow( string leveltag, string calltag )
    {
      // Event variant, with the same guard and restart as OnShow, but it runs IEventSendText.
      if(cache_leveltag == leveltag && cache_calltag == calltag)
      {
        return null;
      };

      cache_leveltag = leveltag;
      cache_calltag = calltag;

      StopCoroutine();

      if(nowmethod == null)
      {
        nowmethod = IEventSendText( leveltag, calltag );
      }
      return StartCoroutine( nowmethod );
    }

    /// <summary>
    /// Works like ISendText's manual mode but leaves the upper screen and close buttons alone,
    /// checks manager for null, and always shows the send button after each line.
    /// </summary>
    IEnumerator IEventSendText(string leveltag, string calltag)
    {
      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;

      var textdatas = textasset.GetTextData( leveltag, calltag);

      var isemptydata = false;
      if(textdatas == null)
      {
        isemptydata = true;
        var str = "テキストデータがありません！！\n[" + leveltag + "]の" + "[" + calltag + "]";
        Debug.LogWarning(str);
        textdatas = textasset.GetTextData( "共通", "テキストデータなし" );
      }

      IsTalkCount = textdatas.dataobjs.Count;

      if(!IsActive)
      {
        IsActive = true;
      }

      // Hides the bottom toolbar whenever a manager exists, without checking the upper screen.
      if(manager != null)
      {
        manager.GetUIManager.ToolBar.IsToolBarActive( ToolBarType.Bottom, false );
      }

      //スタートタグのメソッド呼び出し
      if(textdatas.start.action != null)
      {
        textdatas.start.action();
        textdatas.start.action = null;
      }
      //コールドで作れる命令を全員ひとつづつ呼び出しできるように
      if(textdatas.start.ienumerator != null)
      {
        yield return StartCoroutine( textdatas.start.ienumerator() );
        textdatas.start.ienumerator = null;
      }
      for(int i = 0 ; i < textdatas.dataobjs.Count ; i++)
      {
        EscapeSystem.TextDataAsset.DataObj textdata = textdatas.dataobjs[i];

        if(OnTextWindowSetting != null)
        {
          OnTextWindowSetting( textdata );

        }

        if(textdata.start.action != null)
        {
          textdata.start.action();
          textdata.start.action = null;
        }
        if(textdata.start.ienumerator != null)
        {
          yield return StartCoroutine( textdata.start.ienumerator() );
          textdata.start.ienumerator = null;
        }
        //一文字ずつ送信
        if(sendspeed > 0f)
        {
          if(manager != null && !manager.GetUpScreen.IsUp)
          {
            IsSendButton = true;
          };

          for(int s = 0 ; s < textdata.text.Length ; s++)
          {
            var charstr = textdata.text[s].ToString();
            windowlabel.Label += charstr;

            yield return new WaitForSeconds( sendspeed );

            if(IsSend)
            {
              //タップで一気に文字送り
              TextCorrect( textdata.text );
              break;
            }
          }
          if(IsSend)
          {
            IsSend = false;
          }
          else
          {
            TextCorrect( textdata.text );
          }
        }
        else
        {
          TextCorrect( textdata.text );
        }

        IsWait = true;
        sendspeed = -1f;
        yield return null;

        // Collider and button are re-enabled after every line on this path.
        IsSendButtonColl = true;
        IsSendButton = true;

        if(textdata.end.action != null)
        {
          textdata.end.action();
          textdata.end.action = null;
        }
        if(textdata.end.ienumerator != null)
        {
          yield return StartCoroutine( textdata.end.ienumerator() );
          textdata.end.ienumerator = null;
        }

        if(isemptydata)
        {
          windowlabel.Label += "\n[01DF74][" + leveltag + "]の[" + calltag + "]";
        };

        yield return new WaitWhile( () => IsWait );

        windowlabel.Label = string.Empty;
      }

      // Restores the toolbar unless IsLock is set, then clears the lock.
      if(!IsLock && manager != null)
      {
        manager.GetUIManager.ToolBar.IsToolBarActive( ToolBarType.Bottom, true );
      }
      IsLock = false;

      if(textdatas.end.action != null)
      {
        textdatas.end.action();
        textdatas.end.action = null;
      }
      if(textdatas.end.ienumerator != null)
      {
        yield return StartCoroutine( textdatas.end.ienumerator() );
        textdatas.end.ienumerator = null;
      }

      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      IsActive = false;
    }

    //************************************
    // ゲームオーバー用命令
    //************************************

    IEnumerator IGameOutSendText( string leveltag, string calltag )
    {
      // Game-over playback clears the guard and labels first; unlike the other paths, it never
      // changes the toolbar or close buttons.
      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;

      var textdatas = textasset.GetTextData( leveltag, calltag );

      // No placeholder fallback: a missing conversation is logged and playback ends before the
      // window is shown.
      if(textdatas == null)
      {
        Debug.LogWarning( "テキストデータがありません！！\n[" + leveltag + "]の" + "[" + calltag + "]" );
        yield break;
      }

      IsTalkCount = textdatas.dataobjs.Count;

      if(!IsActive)
      {
        IsActive = true;
      }

      //スタートタグのメソッド呼び出し
      if(textdatas.start.action != null)
      {
        textdatas.start.action();
        textdatas.start.action = null;
      }
      //コールドで作れる命令を全員ひとつづつ呼び出しできるように
      if(textdatas.start.ienumerator != null)
      {
        yield return StartCoroutine( textdatas.start.ienumerator() );
        textdatas.start.ienumerator = null;
      }
      for(int i = 0 ; i < textdatas.dataobjs.Count ; i++)
      {
        // Reopens the inner window before every line if it is closed; turning IsWindow off also
        // clears the labels.
        if(!IsWindow)
        {
          IsWindow = true;
        }
        EscapeSystem.TextDataAsset.DataObj textdata = textdatas.dataobjs[i];

        if(OnTextWindowSetting != null)
        {
          OnTextWindowSetting( textdata );

        }

        if(textdata.start.action != null)
        {
          textdata.start.action();
          textdata.start.action = null;
        }
        if(textdata.start.ienumerator != null)
        {
          yield return StartCoroutine( textdata.start.ienumerator() );
          textdata.start.ienumerator = null;
        }
        //一文字ずつ送信
        if(sendspeed > 0f)
        {
          IsSendButton = true;
          for(int s = 0 ; s < textdata.text.Length ; s++)
          {
            var charstr = textdata.text[s].ToString();
            windowlabel.Label += charstr;

            // Spaces, both ASCII and ideographic (U+3000), are added with no delay. For example,
            // "a b" at 0.1 waits 0.2 seconds in total.
            if(charstr != " " && charstr != "\u3000")
            {
              yield return new WaitForSeconds( sendspeed );
            };

            if(IsSend)
            {
              //タップで一気に文字送り
              TextCorrect( textdata.text );
              break;
            }
          }
          if(IsSend)
          {
            IsSend = false;
          }
          else
          {
            TextCorrect( textdata.text );
          }
        }
        else
        {
          TextCorrect( textdata.text );
        }

        IsWait = true;
        sendspeed = -1f;
        yield return null;

        IsSendButtonColl = true;

        IsSendButton = true;

        // Here the tap is awaited before the line's end hooks, the reverse of the other two paths.
        yield return new WaitWhile( () => IsWait );

        if(textdata.end.action != null)
        {
          textdata.end.action();
          textdata.end.action = null;
        }
        if(textdata.end.ienumerator != null)
        {
          yield return StartCoroutine( textdata.end.ienumerator() );
          textdata.end.ienumerator = null;
        }

        windowlabel.Label = string.Empty;
      }

      // IsLock is cleared, but the toolbar is left as it is.
      IsLock = false;

      if(textdatas.end.action != null)
      {
        textdatas.end.action();
        textdatas.end.action = null;
      }
      if(textdatas.end.ienumerator != null)
      {
        yield return StartCoroutine( textdatas.end.ienumerator() );
        textdatas.end.ienumerator = null;
      }

      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      IsActive = false;
    }

    /// <summary>
    /// Handles a tap on the send button. A tap after OnNonSend is ignored once. During typing
    /// (sendspeed positive), it disables the collider and sets IsSend so the loop shows the whole
    /// line. After the line is shown, it counts the line off and releases the WaitWhile.
    /// </summary>
    public void OnSend()
    {
      if(dragover)
      {
        dragover = false;
        return;
      };

      // talk_tap is skipped only when both "get" and "up" are playing.
      if(!AudioController.IsPlaying( "get" ) || !AudioController.IsPlaying( "up" ))
      {
        AudioController.Play( "talk_tap" );
      };

      if(sendspeed > 0f)
      {
        IsSendButtonColl = false;
        IsSend = true;
      }
      else
      {
        IsTalkCount--;
        IsWait = false;
        IsSendButton = false;
      }
    }
    /// <summary>
    /// Releases the current line without sound, count change or button changes.
    /// </summary>
    public void OnWaitEnd()
    {
      IsWait = false;
    }
    /// <summary>
    /// Set by OnNonSend so that the next OnSend is ignored once; that call also resets the flag.
    /// </summary>
    bool dragover;
    public void OnNonSend()
    {
      dragover = true;
    }

    /// <summary>
    /// Plays the close sound under the same condition as the tap sound, then closes.
    /// </summary>
    public void OnClose()
    {
      if(!AudioController.IsPlaying( "get" ) || !AudioController.IsPlaying( "up" ))
      {
        AudioController.Play( "btn_close" );
      };
      OnClose_NoSound();
    }

    /// <summary>
    /// Clears the guard and labels, stops playback without running any end hooks, and hides the
    /// window and character images.
    /// </summary>
    public void OnClose_NoSound()
    {
      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;

      StopCoroutine();
      IsActive = false;
    }

    /// <summary>
    /// Called at the end of ISendText to reset the bottom-bar close button and hide the arrows for
    /// whichever of the upper screen or IsBgUp is active.
    /// </summary>
    void BackGUIActive()
    {
      if(manager.GetUpScreen.IsUp)
      {
        manager.GetUIManager.ToolBar.Bottombar.UpClose.SetActive( false, true );
        manager.GetUIManager.ToolBar.Bottombar.IsArrowActive( UIBottombar.ArrowType.All, false );
      }
      else if(manager.IsBgUp)
      {
        manager.GetToolBar.Bottombar.BgUpClose.IsActive = true;
        manager.GetToolBar.Bottombar.IsArrowActive( UIBottombar.ArrowType.All, false );
      };
    }

    /// <summary>
    /// Same steps as OnClose, written out inline.
    /// </summary>
    public void OnGameOutClose()
    {
      if(!AudioController.IsPlaying( "get" ) || !AudioController.IsPlaying( "up" ))
      {
        AudioController.Play( "btn_close" );
      };
      cache_leveltag = string.Empty;
      cache_calltag = string.Empty;

      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;

      StopCoroutine();
      IsActive = false;
    }

    /// <summary>
    /// テキストウィンドウのラベルとネームプレートを消す
    /// </summary>
    public void HideTextwindow()
    {
      // Does not call StopCoroutine or clear nowmethod.
      windowlabel.Label = string.Empty;
      nameplate.Label = string.Empty;
      IsActive = false;
    }

    /// <summary>
    /// Default per-line setup: picks the font color, shows or hides the speaking character,
    /// switches between the narration label and the normal label, fills the name plate and takes
    /// the line's typing speed.
    /// </summary>
    void TextWindowSetting(EscapeSystem.TextDataAsset.DataObj dataobj)
    {
      string chara = dataobj.charatag;

      // An explicit color code wins; otherwise the default color is used, or a fixed color code
      // when the character tag is "不明".
      if(dataobj.options.IsColorCode)
      {
        windowlabel.GetLabel.color = dataobj.options.colorcode.ToColor();
      }
      else
      {
        windowlabel.GetLabel.color = normalfont_color;
        if(chara == "不明")
        {
          windowlabel.GetLabel.color = "#7FFF00FF".ToColor();
        }
      }

      // An empty character tag hides all character images; otherwise Show highlights the slot at
      // the line's point.
      if(string.IsNullOrEmpty( chara ))
      {
        //名前なしにするとチャラ表示を消す
        this.chara.AllDisable();
      }
      else
      {
        // Narration still goes through Show, then hides every image and switches to the narration
        // label; other tags switch back to the mode-dependent label. Without a
        // UIWindowLabelChange, the current label is kept.
        this.chara.Show( textasset, dataobj, chara );
        //ナレーション処理
        if(chara == "ナレーション")
        {
          this.chara.AllDisable();
          if(labelchange != null)
          {
            this.windowlabel = labelchange.GetNarrationLabel;
          }
          windowlabel.IsActive = true;
        }
        else
        {
          if(labelchange != null)
          {
            this.windowlabel = labelchange.Label;
          }
          windowlabel.IsActive = true;
        }
      }

      //名前プレートが指定されていないと
      if(string.IsNullOrEmpty( dataobj.charaname ))
      {
        // With no display name the plate is hidden; otherwise the wrapped name is shown, along
        // with the plate sprite listed for that name, if any.
        nameplate.IsActive = false;
      }
      else
      {
        nameplate.IsActive = true;
        nameplate.Label = dataobj.charaname;
        nameplate.SetSprite( dataobj.charaname );
      }


      // Zero or negative speeds become -1, so the line appears at once; for example, 0 gives -1.
      if(dataobj.sendspeed > 0f)
      {
        sendspeed = dataobj.sendspeed;
      }
      else
      {
        sendspeed = -1f;
      }

    }
    public void OnErrorLogClose()
    {
      errorlog.Text = string.Empty;
      errorlog.IsActive = false;
    }

    public enum SwitchType
    {
      OFF = 0,
      ON = 1
    }
  }
}
