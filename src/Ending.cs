using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UI;

/// <summary>
/// エンディングシーン
/// </summary>
public class Ending : MonoBehaviour
{
	/// <summary>
	/// システムボタン
	/// </summary>
	[SerializeField]
	private UIToolBar toolbar;

	/// <summary>
	/// テキストウィンドウ
	/// </summary>
	[SerializeField]
	private UITextWindow textwindow;

	/// <summary>
	/// ゲーム画面
	/// </summary>
	[SerializeField]
	private Animator gui;

	/// <summary>
	/// エンディング画面初期化
	/// </summary>
	private void Awake()
	{
		//システム初期化
		toolbar.Init ();
		textwindow.Init (null);
	}
	
	/// <summary>
	/// エンディングシーン開始処理
	/// </summary>
	private IEnumerator Start()
	{
		//エンディング音楽再生
		AudioController.PlayMusic ("ending");

		if (CameraFade.IsFadeLock) {
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile (() => CameraFade.IsActive);
		} else {
			//フェードイン
			CameraFade.SetCameraActive (true);
			yield return (CameraFade.Start (CameraFade.Mode.Out, 2.0f));
		}

		//ゲームモード開始
		yield return IEDStart ();
	}

	/// <summary>
	/// フェードイン終了通知イベント（コンポーネントから
	/// </summary>
	public void FadeinFinish()
	{
		StartCoroutine (IFadeinFinish ());
	}
	
	/// <summary>
	/// フェードイン終了時に処理
	/// </summary>
	private IEnumerator IFadeinFinish()
	{
		//0.5秒待つ
		yield return (CoroutineCommon.Wait(0.5f));
        //ゲーム画面を表示
		gui.gameObject.SetActive(true);
    }

	/// <summary>
	/// テキスト表示（スキップがないタイプ）
	/// </summary>
	/// <param name="startwaittime">Startwaittime.</param>
	/// <param name="calltag">Calltag.</param>
	private IEnumerator ITextShow(float startwaittime, string calltag)
	{
		yield return CoroutineCommon.Wait(startwaittime);
		yield return (textwindow.OnGameOutShow ("ed", calltag));
	}

	/// <summary>
	/// テキスト表示
	/// </summary>
	/// <param name="startwaittime">表示開始前に待機する秒数</param>
	/// <param name="calltag">Calltag.</param>
	/// <param name="endwaittime">テキスト表示後終了までに待機する秒数</param>
	private IEnumerator ITextShow(float startwaittime, string calltag, float endwaittime)
	{
		yield return CoroutineCommon.Wait(startwaittime);
		yield return (textwindow.OnGameOutShow ("ed", calltag));
		yield return CoroutineCommon.Wait (endwaittime);
	}
	
	/// <summary>
	/// ゲームモード遷移
	/// </summary>
	private IEnumerator IEDStart()
	{
		//テキスト1
		yield return (ITextShow (2.0f, "ed1"));

        //テキスト2
        yield return (ITextShow (2.0f, "ed2", 1.0f));
		
		//テキスト3
		yield return (ITextShow (2.0f, "ed3"));

        yield return CoroutineCommon.Wait(1.0f);
        //ゲーム画面を表示
        gui.gameObject.SetActive(true);
    }

	/// <summary>
	/// 広告リンク先に
	/// </summary>
	public void OnReview()
	{
	    if(SingletonMonoBehaviour<AudioController>.Instance != null)
		{
			AudioController.Play("item_up");
		}

		PlayerPrefs.SetInt("レビュー", 1);
		AdInterstitial.IsExclusion = true;

		//サイトにジャンプ
		Application.OpenURL(Act.ActData.GetString("reviewurl"));
	}

	/// <summary>
	/// レビュー枠を閉じて、ホーム画面に移動
	/// </summary>
	public void OnNotReview()
	{
		OnHome();
	}

	/// <summary>
	/// ホーム画面に移動
	/// </summary>
	public void OnHome()
	{
		//フェードチェック
		if (CameraFade.IsActive == true || istap == true) {
			return;
		}
		
		istap = true;
		//ボタンを押した際の処理
		StartCoroutine(OnButton("Home"));
	}

	/// <summary>
	/// タップしてるか
	/// </summary>
	private bool istap = false;

	/// <summary>
	/// ステージセレクトへ移動
	/// </summary>
	public void OnSelect()
	{
		//フェードチェック
		if (CameraFade.IsActive == true || istap == true) {
			return;
		}

		istap = true;
		StartCoroutine(OnButton("Select"));
	}

	/// <summary>
	/// 感想を伝えるフォームに移動
	/// </summary>
	public void OnMail()
	{
		AudioController.Play("btn");

		//メール作成画面にジャンプ
		string address = "feedback@mail.example";
		string title = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "さくらまつり", "：不具合報告");
		title = PublicMethod.StringBuild (PublicMethod.MyEscapeURL(title));
		string url = PublicMethod.StringBuild ("mailto:", address, "?subject=", title);
		Application.OpenURL (url);
	}

	/// <summary>
	/// ボタンを押した時の処理
	/// </summary>
	/// <param name="scenename">移動するシーン名</param>
	/// <param name="ienumerator">ボタンを押した時の処理（ディフォルトでは空です）</param>
	private IEnumerator OnButton(string scenename, IEnumerator ienumerator = null)
	{
		AudioController.StopMusic(0.5f);
		AudioObject audio = AudioController.Play ("btn");
		yield return new WaitForSeconds ((audio != null) ? audio.clipLength : 0.0f);
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(Constans.FadeInterval, scenename);
	}
}
