using UnityEngine;
using System.Collections.Generic;
using UI;
using UnityEngine.Events;

/// <summary>
/// スプライトの透明度を変化する
/// </summary>
[ExecuteInEditMode]
public class SpriteGroupTweenAlpha : MonoBehaviour
{
	/// <summary>
	/// 変化前の透明度
	/// </summary>
	[SerializeField]
	[MyRange(0.0f, 1.0f)]
	private float _from;

	/// <summary>
	/// 変化後の透明度
	/// </summary>
	[SerializeField]
	[MyRange(0.0f, 1.0f)]
	private float _to;

	/// <summary>
	/// 変化開始するまで待機する時間
	/// </summary>
	public float delay;

	/// <summary>
	/// チェンジする時間
	/// </summary>
	public float interval = 1.0f;

	/// <summary>
	/// 有効かどうか
	/// </summary>
	public bool IsActive
	{
		get{ return gameObject.activeSelf; }
		set{ gameObject.SetActive (value); }
	}

	/// <summary>
	/// スプライトの当たり判定のコンポーネント
	/// </summary>
	[SerializeField]
	private Collider2D coll;

	/// <summary>
	/// 当たり判定
	/// </summary>
	public bool IsColl
	{
		get{ return coll.enabled; }
		set{ coll.enabled = value; }
	}

	/// <summary>
	/// スプライトの描画のオブジェクト
	/// </summary>
	[SerializeField]
	private List<SpriteRenderer> tween_groups = new List<SpriteRenderer>();

	/// <summary>
	/// スプライトの描画のフラグ
	/// </summary>
	private bool isrender = false;

	/// <summary>
	/// 描画
	/// </summary>
	public bool IsRender 
	{
		get { return isrender; }
		set { 
			isrender = value;
			for(int a = 0; a < tween_groups.Count; ++a) {
				tween_groups[a].enabled = isrender;
			}
		}
	}

	/// <summary>
	/// 再生中かどうか
	/// </summary>
	public bool IsPlaying
	{
		get { return this.enabled; }
		private set { this.enabled = value; }
	}

	/// <summary>
	/// 終了したかどうか
	/// </summary>
	public bool IsFinished { get; private set; }

	/// <summary>
	/// 終了時に呼ぶイベント
	/// </summary>
	public UnityEvent OnFinish;

	/// <summary>
	/// 開始した時間
	/// </summary>
	private float starttime;

	/// <summary>
	/// ディレイを開始した時間
	/// </summary>
	private float delaytime;

	/// <summary>
	/// ディレイをしたかどうか
	/// </summary>
	private bool isdelay = false;
	
	/// <summary>
	/// 再生したか
	/// </summary>
	private bool isstarted = false;

	private void Update()
	{
		//ディレイを通過したかどうか
		if (delay > 0.0f) {
			//開始処理
			if (!isdelay) {
				isdelay = true;
				delaytime = Time.realtimeSinceStartup;
			}

			//待機時間を過ぎるまで待つ
			float time = Time.realtimeSinceStartup - delaytime;
			if (time <= delay) {
				return;
			}
		}

		//再生プロセス
		StartTimeInit ();
		float intervaldiff = Time.realtimeSinceStartup - starttime;

		if (intervaldiff < interval) {
			SpriteColorTween (intervaldiff);
		} else {
			if (IsFinished == false) {
				IsFinished = true;
				//開始状態を終了状態に
				SetSpriteGroupColor (_to);
				OnFinish.Invoke ();
			}
			IsPlaying = false;
		}
	}

	/// <summary>
	/// 再生前に時間を初期化
	/// </summary>
	private void StartTimeInit()
	{
		if (!isstarted) {
			IsFinished = false;
			isstarted = true;
			starttime = Time.realtimeSinceStartup;
		}
	}

	/// <summary>
	/// 再生開始
	/// </summary>
	public void Play()
	{
		IsPlaying = true;
	}

	/// <summary>
	/// スプライトの透明度を補間する
	/// </summary>
	/// <param name="diff">Diff.</param>
	private void SpriteColorTween(float diff)
	{
		float value = Mathf.Lerp (_from, _to, (diff / interval));
		SetSpriteGroupColor (value);
	}

	/// <summary>
	/// スプライト群の透明度を指定
	/// </summary>
	/// <param name="alpha">Alpha.</param>
	private void SetSpriteGroupColor(float alpha)
	{
		for (int a = 0; a < tween_groups.Count; ++a) {
			tween_groups[a].SetColor(alpha);
		}
	}

	/// <summary>
	/// パラメータを再設定
	/// </summary>
	public void ResetParam()
	{
		isdelay = false;
		isstarted = false;
	}

	/// <summary>
	/// パラメータを再設定
	/// </summary>
	/// <param name="from">From.</param>
	/// <param name="to">To.</param>
	public void ResetParam(float from, float to)
	{
		isstarted = false;
		StartTimeInit ();
		_from = from;
		_to = to;
	}
}
