using UnityEngine;
using System;

/// <summary>
/// UnityUIステージセレクト
/// ステージレベルの色を更新する
/// </summary>
public class UIStageLevelUGUI : MonoBehaviour 
{
	/// <summary>
	/// ステージレベルボタン
	/// </summary>
	[SerializeField]
	private uGUIChildColor button;

	/// <summary>
	/// 解放時の画像
	/// </summary>
	[SerializeField]
	private GameObject release;

	/// <summary>
	/// 解放時の数字画像
	/// </summary>
	[SerializeField]
	private GameObject release_number;

	/// <summary>
	/// クリア画像
	/// </summary>
	[SerializeField]
	private GameObject clear;

	/// <summary>
	/// キラキラアニメーション
	/// </summary>
	[SerializeField]
	private Animator anima;

	/// <summary>
	/// 解放しているかどうか
	/// </summary>
	private bool isrelease = false;

	/// <summary>
	/// 非解放時の色
	/// </summary>
	[SerializeField]
	private Color pre_color = Color.white;

	/// <summary>
	/// インデックス番号
	/// </summary>
	/// <value>The index.</value>
	public int Index { get; set; }

	/// <summary>
	/// ステージレベルクリック時に通知
	/// </summary>
	public event Action<UIStageLevelUGUI> OnLevelClick;

	/// <summary>
	/// 解放状態
	/// ステージを解放しているかどうか
	/// </summary>
	public bool IsRelease
	{
		get{ return isrelease; }
		set{
			isrelease = value;
			Color setcolor = isrelease? Color.white: pre_color;

			if (button != null) {
				button.SetColor (setcolor);
			}

			if (release != null) {
				release.SetActive (isrelease);
			}

			if (release_number != null) {
				release_number.SetActive (isrelease);
			}

			if (anima != null) {
				anima.enabled = isrelease;
			}
		}
	}

	/// <summary>
	/// クリア状態
	/// </summary>
	public bool IsClear
	{
		get{ return clear.activeSelf; }
		set{ clear.SetActive (value); }
	}

	/// <summary>
	/// レベルボタンを押した際にイベントを通知
	/// </summary>
	public void OnLevel() {
		if (OnLevelClick != null) {
			OnLevelClick.Invoke (this);
		}
	}
}
