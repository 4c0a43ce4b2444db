/*
 * Runs the hint screen. On Init it downloads three texts for the active scene through HintTextDL
 * (two hints and an answer) and then shows the first hint. Tab 0 always shows its text; tabs 1 and
 * 2 stay behind a movie ad unless a session flag or the remove-ads purchase unlocks them. Show and
 * Close toggle the canvas, pause or resume the music, and swap banner and rectangle ads, skipping
 * the ad calls once ads are removed. The IAP region drives the remove-ads purchase dialog and its
 * success, failure, receipt-failure and restore outcomes.
 */
using AdExtension;
using EscapeSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class UIHint : MonoBehaviour
    {
        void OnDestroy()
        {
            // Removes the MovieEvent handler that Init adds; removing a handler that was never
            // added does nothing.
            AdInterstitial.OnMovieEvent -= MovieEvent;
            if (AdInterstitial.Instance != null && !IAPExtention.GetRemoveAdsFlug())
                AdInterstitial.Instance.MovieDispose();
        }


        /// <summary>
        /// ダイアログ構造
        /// </summary>
        [Serializable]
        public class Dialog
        {
            public GameObject body;
            /// <summary>
            /// テキスト
            /// </summary>
            public Text u_infotext;
            public TextMeshProUGUI tmp_infotext;
            [SerializeField]
            List<GameObject> buttons;    

            public bool IsActive
            {
                get { return body.activeSelf; }
                set { body.SetActive(value); }
            }
            // text
            public string Text 
            {
                // Each text property prefers the legacy Text and falls back to TextMeshPro. With
                // neither assigned, the getter returns an empty string and the setter drops the
                // value.
                get
                {
                    string value = string.Empty;
                    if (u_infotext != null)
                        value = u_infotext.text;
                    else if (tmp_infotext != null)
                        value = tmp_infotext.text;
                    return value; 
                }
                set
                {
                    if (u_infotext != null)
                        u_infotext.text = value;
                    else if (tmp_infotext != null)
                        tmp_infotext.text = value;
                }
            }

            /// <summary>
            /// ボタン表示
            /// </summary>
            public bool IsButtonActive
            {
                // Reads only the first button, so the list must hold at least one entry; the
                // setter applies the value to every button.
                get { return buttons[0].activeSelf; }
                set
                {
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        buttons[i].SetActive(value);
                    }
                }
            }
        }

        [SerializeField] GameObject body;
        /// <summary>
        /// 親Canvas
        /// </summary>
        [SerializeField]
        Canvas canvas;
        /// <summary>
        /// ヒント
        /// </summary>
        [SerializeField]
        HintTextDL hintdl;

        /// <summary>
        /// 各ステージのDLリンク先
        /// </summary>
        [SerializeField]
        string[] paths;
        [SerializeField]
        Text u_contents;
        [SerializeField]
        TextMeshProUGUI tmp_contents;
        /// <summary>
        /// rect
        /// </summary>
        [SerializeField]
        ScrollRect scrollrect;
        [SerializeField]
        List<GameObject> tabactives;
        [SerializeField]
        List<GameObject> logos;
        /// <summary>
        /// 動画ダイアログ
        /// </summary>
        [SerializeField]
        Dialog dialog;

        public bool IsDLFinish { get; private set; }
        public string TextContents
        {
            get
            {
                string value = string.Empty;
                if (u_contents != null)
                    value = u_contents.text;
                else if (tmp_contents != null)
                    value = tmp_contents.text;
                return value; 
            }
            set 
            {
                if (u_contents != null)
                    u_contents.text = value;
                else if (tmp_contents != null)
                    tmp_contents.text = value;
            }
        }
        public bool IsActive
        {
            get { return canvas.enabled; }
            set { canvas.enabled = value; }
        }
        string checktag;
        int selecttab;
        /// <summary>
        /// Filled in download order: index 0 is hint 1, index 1 is hint 2 and index 2 is the
        /// answer. These indices match the tab indices used by OnTab and AnswerShow.
        /// </summary>
        List<string> datas = new List<string>();

        public event Action OnShow;
        public event Action OnClose;

        int stageindex;
        public void Init()
        {
            if (IsActive)
                IsActive = false;

            IsIAPBanner = false;

            // Passed to every download, so the texts match the scene that is loaded.
            stageindex = SceneMerge.GetActiveSceneID();

            // The movie handler is only attached while ads are in use. Without it a finished movie
            // never reveals the text.
            if (AdInterstitial.Instance != null && !IAPExtention.GetRemoveAdsFlug())
                AdInterstitial.OnMovieEvent += MovieEvent;

            if (dialog.IsActive)
                dialog.IsActive = false;

            // ヒントDL
            StartCoroutine(IDataDL());

            if (SceneMerge.GetActiveSceneID() == 8)
            {
                logos[0].SetActive(false);
            }
        }

        private void MovieEvent(string movietype, AdExtension.MovieState state, object log)
        {
            if (state == AdExtension.MovieState.FINISH || state == AdExtension.MovieState.CLOSE)
                MovieFinish();
        }

        /// <summary>
        /// ヒントDL
        /// </summary>
        /// <returns></returns>
        private IEnumerator IDataDL()
        {
            // The flag keeps a repeated run from downloading again and appending duplicate entries
            // to datas.
            if (!IsDLFinish)
            {
                // hint1
                yield return hintdl.Init(stageindex, new string[] { paths[0] });
                // The same downloader is reused for each path, so its data has to be read right
                // after its Init finishes and before the next Init starts. The first two reads use
                // the "hint" key and the third uses "answer".
                datas.Add(hintdl.GetData("hint"));

                // hint2
                yield return hintdl.Init(stageindex, new string[] { paths[1] });
                datas.Add(hintdl.GetData("hint"));

                yield return hintdl.Init(stageindex, new string[] { paths[2] });
                datas.Add(hintdl.GetData("answer"));

                IsDLFinish = true;
            }
            // Waits one frame, then shows hint 1 whether or not a download took place on this run.
            yield return null;
            Hint01Show();
        }

        public void Show()
        {
            Show(true);
        }
        /// <summary>
        /// Once ads are removed, the movie gate is skipped and the text for the last selected tab
        /// is shown directly.
        /// </summary>
        public void Show(bool issound)
        {
            AudioController.PauseMusic(0f);
            if (issound)
                AudioController.Play("up");
            if (IAPExtention.GetRemoveAdsFlug())
            {
                IsIAPBanner = false;
                dialog.IsActive = false;
                AnswerShow();
            }
            IsActive = true;
            if(OnShow != null)
                OnShow();

            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            {
                AdManager.Instance.BannerHide();
                AdManager.Instance.RectangleShow("上段レクタングル");
            }
        }

        public void Close()
        {
            // The sound plays first; Close_NoSE then does the same work without a sound.
            Sound_Close();
            Close_NoSE();
        }
        public void Close_NoSE()
        {
            IsActive = false;
            if(OnClose != null)
                OnClose();

            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
            {
                AdManager.Instance.RectangleHide();
                AdManager.Instance.BannerShow("上段バナー");
                AdManager.Instance.BannerShow("下段バナー");
            }
            AudioController.UnpauseMusic(0f);
        }

        public void OnTab(int index)
        {
            // The selection is stored before the early return, so clicking the tab that is already
            // open still records it.
            selecttab = index;
            if (tabactives[selecttab].activeSelf)
                return;
            Sound_OK();


            for (int i = 0; i < tabactives.Count; i++)
            {
                tabactives[i].SetActive(i == index);
            }

            dialog.Text = string.Empty;
            dialog.IsActive = false;
            // Logo 0 is shown for tabs 0 and 1, and logo 1 for tab 2.
            logos[0].SetActive(index != 2);
            logos[1].SetActive(index == 2);

            // ヒント
            if (index == 0)
            {
                IsIAPBanner = false;
                TextContents = datas[index];
            }
            else
            {
                // Tabs 1 and 2 share this one session key, so a single movie unlocks both tabs for
                // the rest of the session.
                checktag = PublicMethod.StringBuild("hint_and_answer");

                // ヒント＆答えチェック
                if (!Session.GetBool(checktag) && !IAPExtention.GetRemoveAdsFlug())
                {
                    IsIAPBanner = true;
                    // If a movie is ready, the dialog offers it and names the tab (hint or
                    // answer). Otherwise it only asks the player to try again later. In both cases
                    // the contents stay empty.
                    if (AdInterstitial.IsMovie)
                    {
                        string typename = index == 1 ? "ヒント" : "答え";
                        dialog.Text = string.Format("動画を視聴して\n{0}を見ますか？", typename);
                        TextContents = string.Empty;
                        dialog.IsActive = true;
                        dialog.IsActive = true;
                    }
                    else
                    {
                        dialog.Text = "時間をしばらくおいて\n再度ご視聴下さい";
                        TextContents = string.Empty;
                        dialog.IsActive = false;
                        dialog.IsActive = true;
                    }
                }
                else
                    TextContents = datas[index];
            }

            // Forces layout to rebuild now, so the scroll view is sized to the new text within the
            // same frame.
            Canvas.ForceUpdateCanvases();
        }

        /// <summary>
        /// Shows the text of the last selected tab. It runs after a movie, after a purchase, or
        /// from Show when ads are removed.
        /// </summary>
        void AnswerShow()
        {
            TextContents = datas[selecttab];
        }

        void Sound_OK()
        {
            AudioController.Play("btn");
        }

        void Sound_Close()
        {
            AudioController.Play("btn_close");
        }

        /// <summary>
        /// Resets the tab visuals and text to hint 1 and hides the movie dialog.
        /// </summary>
        void Hint01Show()
        {
            for (int i = 0; i < tabactives.Count; i++)
            {
                tabactives[i].SetActive(i == 0 ? true : false);
            }
            // DLしたデータをセット
            TextContents = datas[0];
            dialog.IsActive = false;
        }

        #region 動画表示

        /// <summary>
        /// The unlock flag is stored before the movie starts, so later visits to tabs 1 and 2 show
        /// their text directly. On this visit the text appears only when MovieEvent reports FINISH
        /// or CLOSE.
        /// </summary>
        public void OnMovieYes()
        {
            IsIAPBanner = false;
            dialog.IsActive = false;
            Session.SetBool(checktag, true);
            Sound_OK();
            if (AdInterstitial.Instance != null && !IAPExtention.GetRemoveAdsFlug())
                AdInterstitial.Instance.MovieShow();
        }

        public void OnMovieNo()
        {
            Hint01Show();
            Sound_Close();
        }

        /// <summary>
        /// Waits 0.1 seconds before showing the text.
        /// </summary>
        void MovieFinish()
        {
            CoroutineCommon.Wait(0.1f, AnswerShow);
        }
        #endregion
        #region IAP

        [SerializeField]
        IAPSystem iapsystem;
        [SerializeField] Canvas iapdialog;
        [SerializeField] Text iapinfo;
        [SerializeField] GameObject iapdialog_frame;
        [SerializeField] GameObject iapdialog_btn;
        [SerializeField] GameObject iapdialog_closebtn;
        [SerializeField] GameObject iapbanner;
        [SerializeField] GameObject iap_succes;
        public bool IsIAPBanner
        { get { return iapbanner.activeSelf; } set { iapbanner.SetActive(value); } }
        public bool IsIAPDialog{get { return iapdialog.enabled; }set { iapdialog.enabled = value; }}
        public bool IsIAPDialogBtn 
        {get { return iapdialog_btn.activeSelf; } set { iapdialog_btn.SetActive(value); iapdialog_frame.SetActive(value); }}
        public bool IsIAPDialogCloseBtn 
        { get { return iapdialog_closebtn.activeSelf; } set { iapdialog_closebtn.SetActive(value); iapdialog_frame.SetActive(value); } }
        /// <summary>
        /// IAP購入処理
        /// </summary>
        public void OnPurchase()
        {
            // Both buttons are hidden so the dialog shows only its info while the purchase runs;
            // the outcome handlers below bring back a retry or close button.
            IsIAPDialogBtn = false;
            IsIAPDialogCloseBtn = false;
            IsIAPDialog = true;
            if (AdManager.Instance != null)
                AdManager.Instance.RectangleHide();
            iapsystem.Purchase("remove_ads");

        }
        /// <summary>
        /// 購入成功処理
        /// </summary>
        public void PurchaseSucces()
        {
            IsIAPBanner = false;
            if (BaseGameManager.Instance != null)
            {
                BaseGameManager.Instance.GetToolBar.AdRemoveToolbar();
                BaseGameManager.Instance.GetMenu.IsIAPBanner = false;
            }
            // If the hint screen is open, the text for the current tab is unlocked right away
            // instead of waiting for a movie.
            if (IsActive)
            {
                IsIAPBanner = false;
                dialog.IsActive = false;
                AnswerShow();
            }
            iapinfo.gameObject.SetActive(false);
            IsIAPDialogCloseBtn = true;
            iap_succes.SetActive(true);
        }
        /// <summary>
        /// 購入処理faild
        /// </summary>
        public void PurchaseFaild()
        {
            IAPErrorDialog("購入処理中にエラーが\n発生しました。\n\n通信環境のいいところで\nもう一度お試しください。");
        }
        /// <summary>
        /// 購入レシート処理faild
        /// </summary>
        public void ReceiptFaild()
        {
            IAPErrorDialog("購入処理中にエラーが\n発生しました。\n\nアプリを再起動し、\n復元ボタンからお試しください。");
        }
        public void PurchaseNone()
        {
            IsIAPDialogCloseBtn = true;
            iapinfo.text = "購入情報がありません。";
        }

        /// <summary>
        /// Shows the retry button with the message. OnPurchseRetry then chooses a receipt re-check
        /// or a new purchase, based on the state recorded for "remove_ads".
        /// </summary>
        private void IAPErrorDialog(string text)
        {
            IsIAPDialogBtn = true;
            iapinfo.text = text;
        }
        /// <summary>
        /// 購入処理cancel
        /// </summary>
        public void OnPurchaseCancel()
        {
            IsIAPDialog = false;
            // When the hint screen isn't open, the menu's IsColl is set to false. The rectangle ad
            // placement depends on whether the hint screen is showing.
            if (!IsActive)
                BaseGameManager.Instance.GetMenu.IsColl = false;
            if (AdManager.Instance != null && !IAPExtention.GetRemoveAdsFlug())
                AdManager.Instance.RectangleShow(IsActive ? "上段レクタングル" : "レクタングル");
        }
        /// <summary>
        /// 購入処理retry
        /// </summary>
        public void OnPurchseRetry()
        {
            IsIAPDialogBtn = false;
            if (IAPExtention.IsState("remove_ads", "receipt_error"))
                iapsystem.ReceiptCheckRetry();
            else if (IAPExtention.IsState("remove_ads", "faild"))
                iapsystem.Purchase("remove_ads");
        }
        /// <summary>
        /// 復旧処理
        /// </summary>
        public void OnReStore()
        {
            if (AdManager.Instance != null)
                AdManager.Instance.RectangleHide();
            IsIAPDialogBtn = false;
            IsIAPDialogCloseBtn = false;
            IsIAPDialog = true;
            // Restore reuses the receipt re-check. Its outcome arrives through the same success
            // and failure handlers used for a purchase.
            iapsystem.ReceiptCheckRetry();
        }
        #endregion

    }
}
