using UnityEngine;
using System.Collections;
using UI;

/// <summary>
/// オープニングシーン
/// </summary>
public class Opening : MonoBehaviour 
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
	/// オープン画面初期化
	/// </summary>
	private void Awake()
	{
		toolbar.Init ();
		textwindow.Init (null);
	}
	
	/// <summary>
	/// オープンシーン開始処理
	/// </summary>
	private IEnumerator Start()
	{	
		if (CameraFade.IsFadeLock) {
			CameraFade.IsFadeLock = false;
			yield return new WaitWhile (() => CameraFade.IsActive);
		} else {
			//フェードイン
			CameraFade.SetCameraActive (true);
			yield return (CameraFade.Start (CameraFade.Mode.Out, 2.0f));
		}

        //オープン音楽再生
        AudioController.PlayMusic ("op");

		//ゲームモード開始
		yield return IOPStart ();
	}

	/// <summary>
	/// オープンシーン完了
	/// </summary>
	private IEnumerator IOPFinish()
	{
		CameraFade.IsFadeLock = true;
		//音楽停止
		AudioController.StopMusic (1.0f);
		yield return CameraFade.Trans (1.0f, "Stage01", 1.0f, Color.black, null);
    }

	/// <summary>
	/// オープンテキスト表示（スキップがないタイプ）
	/// </summary>
	/// <param name="startwaittime">表示開始前に待機する秒数</param>
	/// <param name="calltag">Calltag.</param>
	private IEnumerator ITextShow(float startwaittime, string calltag)
	{
		yield return CoroutineCommon.Wait(startwaittime);
		yield return (textwindow.OnGameOutShow ("op", calltag));
	}

	/// <summary>
	/// オープンテキスト表示
	/// </summary>
	/// <param name="startwaittime">表示開始前に待機する秒数</param>
	/// <param name="calltag">Calltag.</param>
	/// <param name="endwaittime">テキスト表示後終了までに待機する秒数</param>
	private IEnumerator ITextShow(float startwaittime, string calltag, float endwaittime)
	{
		yield return CoroutineCommon.Wait(startwaittime);
		yield return (textwindow.OnGameOutShow ("op", calltag));
		yield return CoroutineCommon.Wait (endwaittime);
	}

	/// <summary>
	/// ゲームモード遷移
	/// </summary>
	private IEnumerator IOPStart()
	{
        //テキスト1
        yield return (ITextShow (1.0f, "op1"));

        //テキスト2
        yield return (ITextShow (1.0f, "op2"));

        //テキスト3
        yield return (ITextShow (1.0f, "op3"));

        //テキスト4
        yield return (ITextShow (1.0f, "op4"));

		AudioController.PlayMusic ("wave");
        //テキスト5
        yield return (ITextShow (1.0f, "op5"));

        AudioController.Play ("wave");
        //テキスト6
        yield return (ITextShow (1.0f, "op6"));

        //テキスト7
        yield return (ITextShow (1.0f, "op7"));

		AudioController.StopMusic (0.2f);

        //フェードアウト
        CameraFade.IsFadeLock = true;
		yield return (CameraFade.Trans (1.0f, "Stage01"));
	}
}
