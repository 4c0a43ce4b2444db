using UnityEngine;
using System;

/// <summary>
/// サウンドのコントロールパネル
/// </summary>
public class SoundControl : Singleton<SoundControl>
{
	/// <summary>
	/// 表示するキャンバス
	/// </summary>
	[SerializeField]
	private Canvas self;

	/// <summary>
	/// 全体の音量調整スライダー
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Slider global;

	/// <summary>
	/// BGMの調整スライダー
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Slider bgm;

	/// <summary>
	/// SEの調整スライダー
	/// </summary>
	[SerializeField]
	private UnityEngine.UI.Slider se;

	/// <summary>
	/// ゲームモードの音量調整モードを開いた時に呼ぶイベント
	/// </summary>
	public event Action OnShow;

	/// <summary>
	/// ゲームモードの音量調整モードを閉じた時に呼ぶイベント
	/// </summary>
	public event Action OnHide;

	private void Awake()
	{
		if (CheckInstance () == false) {
			return;
		}

		DontDestroyOnLoad (this);

		Init ();
	}

	/// <summary>
	/// 初期設定
	/// </summary>
	private void Init()
	{
		//保存内容から音量を取得する
		float globalvalue = PlayerPrefs.GetFloat ("global_volume", 1.0f);
		float bgmvalue = PlayerPrefs.GetFloat ("bgm_volume", 1.0f);
		float sevalue = PlayerPrefs.GetFloat ("se_volume", 1.0f);
		
		//読み込んだ音量を設定する
		AudioController.SetGlobalVolume(globalvalue);
		AudioController.SetCategoryVolume("BGM", bgmvalue);
		AudioController.SetCategoryVolume("SE", sevalue);
		AudioController.SetCategoryVolume("StageSE", sevalue);
		
		global.value = globalvalue;
		bgm.value = bgmvalue;
		se.value = sevalue;
	}
	
	/// <summary>
	/// イベントを初期化する
	/// </summary>
	public void EventInit()
	{
		OnShow = null;
		OnHide = null;
	}

	/// <summary>
	/// 表示する
	/// </summary>
	public void Show()
	{		
		AudioController.Play ("btn");
		
		self.enabled = true;
		if (OnShow != null) {
			OnShow.Invoke ();
		}
	}
	
	/// <summary>
	/// 非表示にする
	/// </summary>
	public void Hide()
	{
		AudioController.Play ("btn");
		
		//保存する
		DataSave ();

		self.enabled = false;
		if (OnHide != null) {
			OnHide.Invoke ();
		}
	}

	/// <summary>
	/// 設定音量をセーブする
	/// </summary>
	private void DataSave()
	{
		//保存する
		PlayerPrefs.SetFloat ("global_volume", global.value);
		PlayerPrefs.SetFloat ("bgm_volume", bgm.value);
		PlayerPrefs.SetFloat ("se_volume", se.value);
		BGMVolumeUpdate();
	}

	/// <summary>
	/// トータルの音量を調整した時に呼ばれます
	/// </summary>
	public void OnGlobalVolChanged()
	{
		AudioController.SetGlobalVolume (global.value);
	}
	
	/// <summary>
	/// BGMの音量を調整した時に呼ばれます
	/// </summary>
	public void OnBGMVolChanged()
	{
		AudioController.SetCategoryVolume("BGM", bgm.value);
	}

	/// <summary>
	/// SEの音量を変更した時に呼ばれます
	/// </summary>
	public void OnSEVolChanged()
	{
		AudioController.SetCategoryVolume("SE", se.value);
		AudioController.SetCategoryVolume("StageSE", se.value);
	}

	/// <summary>
	/// BGMの音量を変更する
	/// 再生中のBGMを変更する
	/// </summary>
	private void BGMVolumeUpdate()
	{
		AudioObject music = AudioController.GetCurrentMusic ();
		if (music != null) {
			music.volume = bgm.value;
		}
	}
	
	/// <summary>
	/// SEを1つ鳴らす（UIの設定ボタンが押されたことを通知するのに利用
	/// </summary>
	public void OnSEPlay()
	{
		AudioController.Play ("btn");
	}
}
