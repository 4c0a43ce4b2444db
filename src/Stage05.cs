/*
 * Runs stage five as a chain of puzzle handlers on top of BaseGameManager. IInit sets the start
 * area, subscribes the two lock callbacks and records the cloth cover's start position, and
 * IFadeEnd opens play after the intro text. Tap handlers lead from the cushions to the ash stick,
 * from the brazier to the ash, and from the ash tween to the marked wall, while the text lock
 * opens the armoire. The Bg fields carry the progress state these handlers share. Solving the
 * door's number lock plays the door animation, DoorAnimaFinish runs IClear, and GetClear.OnShow
 * calls IClean before the clear display goes on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using EscapeSystem;
using Malee;

/// <summary>
/// ステージ5のゲーム内容を設定するクラス。
/// </summary>
public class Stage05 : BaseGameManager
{
	/// <summary>アイテムオブジェクト群</summary>
	[SerializeField]
	Item item;
	/// <summary>背景オブジェクト群</summary>
	[SerializeField]
	Bg bg;
	/// <summary>ロックオブジェクト群</summary>
	[SerializeField]
	LockObj lockobj;

	/// <summary>アイテムオブジェクト群</summary>
	[Serializable]
	public class Item
	{
		/// <summary>灰かき</summary>
		public BgObjEvent ashstick;
		/// <summary>灰</summary>
		public BgObjEvent ash;
	}

	/// <summary>背景オブジェクト群</summary>
	[Serializable]
	public class Bg
	{
		/// <summary>
		/// Set true by both armoire-opening paths and reset by ArmoireClose; OnArmoire checks it so
		/// the open sound and animation do not replay while the armoire is already open.
		/// </summary>
		[HideInInspector]
		/// <summary>
		/// タンスが開いたかどうか
		/// </summary>
		public bool is_armoireopen;

		/// <summary>タンス</summary>
		public Animator armoire;
		/// <summary>タンスを覆う穴の空いた布</summary>
		public BgObjEvent armoire_cover;
		/// <summary>
		/// Filled once in IInit from armoire_cover.LocalPosition and written back by ArmoireClose.
		/// </summary>
		[HideInInspector]
		public Vector3 init_armoire_cover;
		public Animator door;
		/// <summary>クッションの当たり判定</summary>
		[Reorderable]
		public StageExtension.BgObjEventList cushion_colls;
		/// <summary>クッション</summary>
		[Reorderable]
		public StageExtension.SpriteRenderList cushions;
		/// <summary>
		/// Also serves as the index of the next cushion sprite to hide; OnCushion reacts when it
		/// reaches 2 and 4, so cushions needs at least four entries.
		/// </summary>
		[HideInInspector]
		/// <summary>クッションをどかした回数</summary>
		public int cushion_count;

		/// <summary>灰</summary>
		public SpriteGroupTweenAlpha ash;
		/// <summary>灰がついた場所</summary>
		public SpriteRenderer wall_ash;
	}

	/// <summary>ロックオブジェクト郡</summary>
	[Serializable]
	public class LockObj
	{
		/// <summary>タンスロックのカバー</summary>
		public BgObjEvent armoire_lock;
		/// <summary>タンスロック</summary>
		public Text3DLock armoire;
		/// <summary>タンスロックの正解番号</summary>
		public string armoire_answer;
		/// <summary>ドアロック</summary>
		public CountLock door;
		/// <summary>ドアロックの正解番号</summary>
		public List<int> door_answer;
	}

	#region 初期化
	/// <summary>
	/// 初期化処理。
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		//奥の座標からスタート
		BgMove("広間", "広間");

		//ゲーム進行に必要な処理
		stagebehavior.Init(this);

		//ステージの場所のテキストを入れる
		stagebehavior.SetLocation("広間");

		//クリアアニメーションのイベント設定
		if ((fadetime > 0f) && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		// IClean is handed a callback, which it invokes only after the dust effect and one more
		// frame.
		GetClear.OnShow += IClean;

		OnBgShowEvent += (bgtag) => { OnBgShow(bgtag); };
		OnBgCloseEvent += (bgtag) => { OnBgClose(bgtag); };

		// The armoire lock reports a string compared as a whole; the door lock reports a list of
		// numbers.
		lockobj.armoire.OnCheck += ArmoireLockCheck;
		lockobj.door.OnCheck += DoorLockCheck;

		bg.init_armoire_cover = bg.armoire_cover.LocalPosition;

		GetItem.ItemGet("item_1_scissors", "ハサミ", false);
	}

	/// <summary>
	/// フェードイン演出終了
	/// </summary>
	protected override IEnumerator IFadeEnd()
	{
		//会話終了まではツールバー操作不可
		EventLock(UI.ToolBarType.All, true);

		//会話シーン
		yield return StartCoroutine(base.IFadeEnd());

		//BGMを流す
		AudioController.PlayMusic("bgm");

		yield return CoroutineCommon.Wait(0.5f);

		//ゲーム開始
		yield return TextWindowEventShow_Stage("ステージ開始");

		//操作可能にする
		EventLock(UI.ToolBarType.All, true);

		yield return null;

		EventLock(UI.ToolBarType.All, false);
	}
	#endregion

	/// <summary>クリア演出開幕前の処理</summary>
	IEnumerator IClean(Action action)
	{
		//ほこりエフェクト
		yield return StartCoroutine(IDustClean());

		yield return null;

		if (action != null) action();
	}

	/// <summary>
	/// クリア処理。
	/// </summary>
	IEnumerator IClear()
	{
		//演出開幕0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		EventLock(UI.ToolBarType.All, true);

		//ステージ終了テキスト
		yield return TextWindowEventShow_Stage("ステージ終了");

		EventLock(UI.ToolBarType.All, true);

		//バナー終了
		if (AdManager.Instance != null
			&& !IAPExtention.GetRemoveAdsFlug())
		{
			AdManager.Instance.BannerHide();
		}

		//ゲーム終了時の処理
		stagebehavior.BGMStop();

		yield return null;

		// Same test as in IInit: when FadeInit was set up there with EventStart as its callback,
		// FadeStart runs the fade; otherwise EventStart is called straight away.
		if ((fadetime > 0f) && clearanima)
		{
			GetClear.FadeStart();
		}
		else
		{
			GetClear.EventStart();
		}
	}

	#region バージョン合わせ用メソッド
	/// <summary>
	/// 上矢印表示したときのイベント。
	/// </summary>
	/// <param name="bgtag"></param>
	void OnBgShow(string bgtag)
	{

	}

	/// <summary>
	/// 上矢印閉じたときのイベント。
	/// </summary>
	/// <param name="bgtag"></param>
	void OnBgClose(string bgtag)
	{

	}

	/// <summary>
	/// アイテム拡大したときのイベント。
	/// </summary>
	/// <param name="itemuptag"></param>
	protected override void ItemUpEvent(string itemuptag)
	{
		base.ItemUpEvent(itemuptag);
	}

	/// <summary>
	/// 拡大閉じたときのイベント。
	/// </summary>
	/// <param name="upobjtag"></param>
	protected override void UpCloseEvent(string upobjtag)
	{
		base.UpCloseEvent(upobjtag);
	}

	/// <summary>
	/// スワイプ関係。
	/// ステージ移動矢印ボタン表示</summary>
	protected override void MoveButtonSwitch()
	{
		stagebehavior.ArrowButtonCheck();
	}
	#endregion

	void ArmoireLockCheck(string value)
	{
		// Exact string equality; any other input leaves the lock as it is and shows nothing.
		if (value == lockobj.armoire_answer)
		{
			lockobj.armoire_lock.IsColl = false;
			lockobj.armoire.IsAnswer = true;
			EventLock(true, true);
			StartCoroutine(IArmoireSucces());
		}
	}

	IEnumerator IArmoireSucces()
	{
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("lock_open", 0.5f));

		yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(さくら)");

		EventLock(true, true);

		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		// Closes the zoomed view before the armoire opens; input stays locked from here until
		// ArmoireAnimaFinish releases it a frame after it is called.
		OnBgUpClose();

		//タンスを開ける・・・ 画像が白くなるまで操作不能
		EventLock(true, true);

		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("door_open");

		bg.is_armoireopen = true;

		bg.armoire.Play("open");
	}

	public void ArmoireAnimaFinish()
	{
		StartCoroutine(IArmoireAnimaFinish());
	}

	IEnumerator IArmoireAnimaFinish()
	{
		yield return null;

		//操作可能にする
		EventLock(false, true);
	}

	public void OnArmoire()
	{
		// Before the lock is solved only the refusal text shows; after it, the armoire opens
		// unless is_armoireopen says it already is.
		if (lockobj.armoire.IsAnswer)
		{
			if (!bg.is_armoireopen)
			{
				AudioController.Play("door_open");
				bg.is_armoireopen = true;
				bg.armoire.Play("open");
			}
		}
		else
		{
			TextWindowShow_Common("開かない(さくら)");
		}
	}

	public void OnCushion()
	{
		// Trace: taps one to four hide cushions 0 to 3; the second tap moves the active collider
		// from the first collision area to the second, and the fourth turns that one off and
		// reveals the ash stick.
		int index = bg.cushion_count;

		bg.cushions[index].enabled = false;

		bg.cushion_count++;

		if (bg.cushion_count == 2)
		{
			bg.cushion_colls[0].IsColl = false;
			bg.cushion_colls[1].IsColl = true;
		}
		else if (bg.cushion_count >= 4)
		{
			bg.cushion_colls[1].IsColl = false;
			item.ashstick.IsActive = true;
		}
	}

	public void OnGetAshStick()
	{
		item.ashstick.IsActive = false;
		GetItem.ItemGet("item_5_ash_brush", "灰かき", true);
		stagebehavior.OnBgUpShow("灰かき");
		TextWindowShow_Stage("灰かきゲット");
	}

	public void OnBrazier()
	{
		// Only a selected ash stick does anything here; it is consumed and replaced by the ash
		// item, and the ash object's collider is turned off.
		if (GetItem.SelectedItem == "灰かき")
		{
			item.ash.IsColl = false;
			GetItem.ItemUsed("灰かき");
			GetItem.ItemGet("item_5_ash", "灰", true);
			stagebehavior.OnBgUpShow("灰");
			TextWindowShow_Stage("灰ゲット");
		}
	}

	public void OnArmoireWall()
	{
		if (GetItem.SelectedItem == "灰")
		{
			GetItem.ItemUsed("灰");

			// Input stays locked until AshTweenFinish, which unlocks it half a second after
			// showing the wall mark.
			EventLock(true, true);
			bg.ash.Play();
		}
	}

	public void ArmoireWallText()
	{
		// wall_ash is enabled only by AshTweenFinish, so the text tells whether the ash has been
		// applied yet.
		if (!bg.wall_ash.enabled)
		{
			TextWindowShow_Common("ベタベタのパネル");
		}
		else
		{
			TextWindowShow_Stage("灰を使用");
		}
	}

    public void ArmoireClose()
    {
		// Clearing the flag lets OnArmoire play the open animation again on the next tap, and the
		// cover goes back to the position saved in IInit.
		bg.is_armoireopen = false;
		bg.armoire_cover.LocalPosition = bg.init_armoire_cover;
	}

	public void AshTweenFinish()
	{
		bg.wall_ash.enabled = true;
		StartCoroutine(IAshTweenFinish());
	}

	IEnumerator IAshTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);

		EventLock(false, true);

		TextWindowShow_Stage("灰を使用");
	}

	void DoorLockCheck(List<int> values)
	{
		// Partial input is ignored and a code is judged only at full length; with a four-number
		// answer, three entries return here silently.
		if (values.Count < lockobj.door_answer.Count) return;

		if (MyExtention.ListEqual(values, lockobj.door_answer))
		{
			lockobj.door.Finish();
			EventLock(true, true);
			StartCoroutine(IDoorOpen());
		}
		else
		{
			lockobj.door.Error();
			TextWindowShow_Common("開かない(さくら)");
		}
	}

	IEnumerator IDoorOpen()
	{
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("lock_open", 0.5f));

		yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(さくら)");

		OnBgUpClose();

		//画像が白くなるまで操作不能
		EventLock(true, true);

		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("door_open");

		bg.door.Play("open");
	}

	public void DoorAnimaFinish()
	{
		StartCoroutine(IClear());
	}
}
