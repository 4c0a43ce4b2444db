/*
 * Runs the result scene: Start waits out any fade carried over from the previous scene, pauses 2
 * seconds, then plays the background animation. Animation events from that background call
 * BgAnimaEvent, which switches the credit animator and finally plays the gui animator. The buttons
 * share one exit path: OnHome and OnSelect go through the istap guard into OnButton. OnButton
 * locks the fade so the next scene's Start knows a transition fade is already running.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// リザルトシーン
/// </summary>
public class Result : MonoBehaviour
{
	/// <summary>
	/// クレジットの背景アニメーション
	/// </summary>
	[SerializeField]
	private Animator bg_anima;

	/// <summary>
	/// クレジット画像
	/// </summary>
	[SerializeField]
	private Animator credit;

	/// <summary>
	/// レビュー確認Object
	/// </summary>
	[SerializeField]
	private GameObject review;

	/// <summary>
	/// ゲーム画面
	/// </summary>
	[SerializeField]
	private Animator gui;

	/// <summary>
	/// リザルトシーン開始処理
	/// </summary>
	private IEnumerator Start()
	{
		// A set lock means the previous scene's transition is still fading in; clearing it and
		// waiting for CameraFade.IsActive to drop keeps the 2-second pause from overlapping that
		// fade.
		if (CameraFade.IsFadeLock) {
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile (() => CameraFade.IsActive);
		}

        yield return (CoroutineCommon.Wait(2.0f));

        // The "move" state's animation events are what call BgAnimaEvent.
        bg_anima.Play("move");
	}

	/// <summary>
	/// 背景アニメーションイベント（コンポーネントから
	/// </summary>
	public void BgAnimaEvent(string eventtag)
	{
		// Tags are matched exactly; any other tag does nothing.
		if (eventtag == "app") {
			credit.Play ("0_1_05");
		} 
		else if(eventtag == "finish") {
			credit.Play ("1_0_1");
			// The gui animator starts 1.5 seconds after the credit switches to "1_0_1".
			StartCoroutine (IWait());
		}
	}

	public void CreditFinish(string eventtag)
	{

	}

	private IEnumerator IWait()
	{
		yield return (CoroutineCommon.Wait(1.5f));
		gui.Play ("0_1_05");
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

		// The flag value is 1 and is written before the URL opens.
		PlayerPrefs.SetInt("レビュー", 1);
		AdInterstitial.IsExclusion = true;

		//サイトにジャンプ
		Application.OpenURL(Act.ActData.GetString("reviewurl"));
	}

	/// <summary>
	/// レビュー枠を閉じる
	/// </summary>
	public void OnNotReview()
	{
		// This only hides the review panel; there is no scene change.
		review.SetActive (false);
	}

	/// <summary>
	/// ホーム画面に移動
	/// </summary>
	public void OnHome()
	{
		//フェードチェック
		if (CameraFade.IsActive == true || istap == true) {
			// This is also reached during a running fade.
			return;
		}
		
		// istap is never reset here, so only the first OnHome or OnSelect call leads to a
		// transition.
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
		//ボタンを押した際の処理
		StartCoroutine(OnButton("Select"));
	}

	/// <summary>
	/// 感想を伝えるフォームに移動
	/// </summary>
	public void OnMail()
	{
		AudioController.Play ("btn");

		//メール作成画面にジャンプ
		string address = "feedback@mail.example";
		string title = PublicMethod.StringBuild("android", " ", "1.0.0", " ", "さくらまつり", "：不具合報告");
		// The whole subject is escaped before it is placed after "?subject=" in the mailto URL.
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
		// This waits for the button sound's full length, so it is not cut by the scene change; the
		// wait is 0 when Play returns null.
		yield return new WaitForSeconds ((audio != null) ? audio.clipLength : 0.0f);
		// Set before Trans, so the destination scene's Start clears it instead of starting its own
		// fade-in.
		CameraFade.IsFadeLock = true;
		yield return CameraFade.Trans(Constans.FadeInterval, scenename);
    }
}
