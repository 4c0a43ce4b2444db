/*
 * Runs stage seven on top of BaseGameManager. IInit hands out two starting items and subscribes
 * the shelf's text lock and the door's number lock. Item chains run from cutting the box's string,
 * to combining its tool with the starting rod, to raking the sand to expose the shelf key, then
 * cutting the roll and moving the vase. Session flags remember whether the scissors and the shelf
 * key were used, so later taps open the box or shelf directly. Solving the door lock calls
 * GetClear.SetData and plays the door tween, and DoorTweenFinish runs IClear, which locks
 * CameraFade and starts a transition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EscapeSystem;
using Malee;

/// <summary>
/// ステージ7全体
/// </summary>
public class Stage07 : BaseGameManager
{
	/// <summary>アイテムオブジェクト群</summary>
	[SerializeField]
	Item item;
	/// <summary>背景オブジェクト群</summary>
	[SerializeField]
	Bg bg;
	[SerializeField]
	LockObj lockobj;

	[Serializable]
	public class Item
	{
		/// <summary>箱</summary>
		public BgObjEvent box;
		/// <summary>包丁</summary>
		public BgObjEvent knife;
		/// <summary>鍵</summary>
		public BgObjEvent key;
		/// <summary>メモ</summary>
		public BgObjEvent memo;
		/// <summary>呉服屋の箱</summary>
		public BgObjEvent gohukubox;
	}

	[Serializable]
	public class Bg
	{
		/// <summary>棚</summary>
		public FrontAndBack shelf;
		/// <summary>箱と紐</summary>
		public FrontAndBack box;
		public SpriteGroupTweenAlpha sand;
		public BgObjEvent lockcover;
		[Reorderable]
		public StageExtension.SpriteRenderList bg_sushis, up_sushis;
		public SpriteGroupTweenAlpha door;
	}

	[Serializable]
	public class LockObj
	{
		public Text3DLock shelf;
		public string shelf_answer;
		public CountLock door;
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
		BgMove("土間", "土間");

		//ゲーム進行に必要な処理
		stagebehavior.Init(this);

		//ステージの場所のテキストを入れる
		stagebehavior.SetLocation("土間");

		//クリアアニメーションのイベント設定
		if ((fadetime > 0f) && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		GetClear.OnShow += IClean;

		OnBgShowEvent += (bgtag) => { OnBgShow(bgtag); };
		OnBgCloseEvent += (bgtag) => { OnBgClose(bgtag); };

		GetItem.ItemGet("item_1_scissors", "ハサミ", false);
		GetItem.ItemGet("item_7_tool_1", "棒", false);

		lockobj.shelf.OnCheck += ShelfLockCheck;
		lockobj.door.OnCheck += DoorLockChekc;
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
		//演出開幕1秒あける
		yield return CoroutineCommon.Wait(1f);

		//エンディングへ移動
		CameraFade.IsFadeLock = true;

		// IsFadeLock is set before the transition; no end text, banner or BGM handling happens
		// here because IDoorSucces already hid the banner and stopped the music.
		yield return CameraFade.Trans(2f, "ED", 1f);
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

	string CharaSwitch(string calltag)
	{
		// Random.Range with integers excludes the upper bound, so this yields 0 or 1 and each
		// suffix is picked with even odds on every call.
		string chara = UnityEngine.Random.Range(0, 2) == 0 ? "(さくら)" : "(佐吉)";

		// Example: a tag such as "開かない" gets one of the two suffixes appended before being passed
		// to the text window.
		return PublicMethod.StringBuild(calltag, chara);
	}

	Coroutine CharaText(string calltag)
	{
		return TextWindowShow_Common(CharaSwitch(calltag));
	}

	Coroutine CharaEventText(string calltag)
	{
		return TextWindowEventShow_Common(CharaSwitch(calltag));
	}

	public void OnGetBox()
	{
		item.box.IsActive = false;
		GetItem.ItemGet("item_7_box_1", "箱", true);
		stagebehavior.OnBgUpShow("箱");
		TextWindowShow_Stage("紐で結ばれた箱ゲット");
	}

	public void OnBox()
	{
		if (GetItem.SelectedItem == "ハサミ")
		{
			// The flag is stored in Session before the scissors are consumed, so later taps skip
			// the refusal text and just open the box.
			Session.SetBool("st7_scissors_use", true);
			GetItem.ItemUsed("ハサミ");
			EventLock(true, true);
			StartCoroutine(IUseScissors());
		}
		else if (!Session.GetBool("st7_scissors_use"))
		{
			TextWindowShow_Common("糸で縛られている");
		}
		else
		{
			AudioController.Play("shelf_box_open");
			bg.box.OnFront();
		}
	}

	IEnumerator IUseScissors()
	{
		// Waits for the scissors sound before the box opens and input is released.
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("scissors"));

		AudioController.Play("shelf_box_open");
		bg.box.OnFront();
		EventLock(false, true);
		TextWindowShow_Stage("紐を切る");
	}

	public void OnGetWoodTool()
	{
		GetItem.ItemUsed("箱");
		GetItem.ItemGet("item_7_tool_2", "木製の道具", true);
		OnBgUpClose();
		stagebehavior.OnBgUpShow("木製の道具");
		TextWindowShow_Stage("木製の道具ゲット");
	}

	public void OnWoodToolAndWoodParts()
	{
		// Selected item and StageTag are checked in both orders, so the wooden tool on the rod and
		// the rod on the wooden tool both work, and both items are consumed together.
		bool succes = GetItem.SelectedItem == "木製の道具" && StageTag == "棒";
		bool reverse = GetItem.SelectedItem == "棒" && StageTag == "木製の道具";

		if (succes || reverse)
		{
			GetItem.ItemUsed("木製の道具", "棒");
			GetItem.ItemGet("item_7_tool_3", "砂熊手", true);
			AllBgUpClose();
			stagebehavior.OnBgUpShow("砂熊手");
			TextWindowShow_Stage("木製の道具と円柱_結合");
		}
	}

	public void OnSand(BgObjEvent sand)
	{
		if (GetItem.SelectedItem == "砂熊手")
		{
			// The sand object passed in loses its collider so it cannot be raked again; input
			// stays locked until SandTweenFinish.
			sand.IsColl = false;
			GetItem.ItemUsed("砂熊手");

			EventLock(true, true);
			AudioController.Play("st_7_garden_prepare");
			bg.sand.Play();
		}
	}

	public void SandTweenFinish()
	{
		StartCoroutine(ISandTweenFinish());
	}

	IEnumerator ISandTweenFinish()
	{
		yield return CoroutineCommon.Wait(0.5f);

		// The key becomes collectable only after the sand tween and a half-second wait.
		item.key.IsColl = true;

		EventLock(false, true);
		TextWindowShow_Stage("枯山水＿整える");
	}

	public void OnGetKey()
	{
		item.key.IsActive = false;
		GetItem.ItemGet("item_7_key", "棚のカギ", true);
		stagebehavior.OnBgUpShow("棚のカギ");
		CharaText("鍵");
	}

	public void OnShelf()
	{
		if (GetItem.SelectedItem == "棚のカギ")
		{
			// Same pattern as OnBox: the Session flag makes later taps open the shelf without the
			// key.
			Session.SetBool("st7_shelfkey_use", true);
			GetItem.ItemUsed("棚のカギ");
			EventLock(true, true);
			StartCoroutine(IOpenShelf());
		}
		else if (!Session.GetBool("st7_shelfkey_use"))
		{
			CharaText("開かない");
		}
		else
		{
			AudioController.Play("shelf_box_open");
			bg.shelf.OnFront();
		}
	}

	IEnumerator IOpenShelf()
	{
		//0.5秒あける
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("lock_open", 0.5f));

		yield return CharaEventText("入力の正解または鍵を開ける");
		//棚を開ける・・・　閉じるまで操作不能
		EventLock(true, true);

		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("shelf_box_open");
		bg.shelf.OnFront();

		EventLock(false, true);
	}

	void ShelfLockCheck(string value)
	{
		if (value == lockobj.shelf_answer)
		{
			// IsAnswer is set before the coroutine; unlike the door, the text lock has no
			// wrong-answer branch.
			lockobj.shelf.IsAnswer = true;
			EventLock(true, true);
			StartCoroutine(IShelfSucces());
		}
	}

	IEnumerator IShelfSucces()
	{
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("lock_open"));

		yield return CharaEventText("入力の正解または鍵を開ける");

		//箱を開ける・・ 閉じるまで操作不能
		EventLock(true, true);

		OnBgUpClose();

		EventLock(true, true);

		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		EventLock(false, true);

		AudioController.Play("shelf_box_open");
		// The lock cover is deactivated only after the half-second wait, with input already
		// unlocked.
		bg.lockcover.IsActive = false;
	}

	public void OnGetKnife()
	{
		item.knife.IsActive = false;
		GetItem.ItemGet("item_7_knife", "包丁", true);
		stagebehavior.OnBgUpShow("包丁");
		TextWindowShow_Stage("包丁ゲット");
	}

	public void ShelfText()
	{
		if (item.knife.IsActive)
		{
			TextWindowShow_Common("壁の棚");
		}
	}

	public void CuttingBoardText()
	{
		if (bg.bg_sushis[0].enabled)
		{
			TextWindowShow_Common("まな板");
		}
		else
		{
			TextWindowShow_Stage("巻き寿司を切る");
		}
	}

	public void OnUseKnife()
	{
		if (GetItem.SelectedItem == "包丁")
		{
			GetItem.ItemUsed("包丁");
			EventLock(true, true);
			StartCoroutine(IUseKnife());
		}
	}

	IEnumerator IUseKnife()
	{
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("st_7_knifecut", 0.5f));

		// For any list length only index 1 stays enabled in both lists; index 0 being off is what
		// CuttingBoardText reads as cut.
		for (int i = 0; i < bg.bg_sushis.Count; i++)
		{
			bg.bg_sushis[i].enabled = i == 1;
		}

		for (int i = 0; i < bg.up_sushis.Count; i++)
		{
			bg.up_sushis[i].enabled = i == 1;
		}

		EventLock(false, true);
		TextWindowShow_Stage("巻き寿司を切る");
	}

	public void OnVase(TweenExtension.TweenObject vase)
	{
		// The vase collider is cleared first so it can be moved only once; the tween starts after
		// the text and a half-second delay.
		vase.IsColl = false;

		EventLock(true, true);
		StartCoroutine(IMoveVase(vase));
	}

	IEnumerator IMoveVase(TweenExtension.TweenObject vase)
	{
		yield return TextWindowEventShow_Stage("ツボを動かす");
		EventLock(true, true);
		yield return CoroutineCommon.Wait(0.5f);
		vase.PlayForward();
	}

	public void VaseTweenFinish()
	{
		item.memo.IsColl = true;

		CoroutineCommon.Wait(() =>
		{
			EventLock(false, true);
		});
	}

	public void OngetMemo()
	{
		item.memo.IsActive = false;
		GetItem.ItemGet("item_7_notes", "メモ", true);
		stagebehavior.OnBgUpShow("メモ");
		TextWindowShow_Stage("メモゲット");
	}

	public void OnGetGohukuBox()
	{
		item.gohukubox.IsActive = false;
		GetItem.ItemGet("item_7_box_0", "呉服屋の箱", true);
		stagebehavior.OnBgUpShow("呉服屋の箱");
		TextWindowShow_Stage("呉服屋の箱ゲット");
	}

	void DoorLockChekc(List<int> values)
	{
		// As with the other number locks, input shorter than the answer is ignored and only a
		// full-length entry is judged.
		if (values.Count < lockobj.door_answer.Count) return;

		if (MyExtention.ListEqual(values, lockobj.door_answer))
		{
			lockobj.door.Finish();
			EventLock(true, true);
			StartCoroutine(IDoorSucces());
		}
		else
		{
			lockobj.door.Error();
			CharaText("開かない");
		}
	}

	IEnumerator IDoorSucces()
	{
		// GetClear.SetData runs before any waiting, at the moment the door code is accepted.
		GetClear.SetData();

		//0.5秒あける
		yield return StartCoroutine(stagebehavior.IAudioLengthWait("lock_open", 0.5f));

		// This uses the non-event text call, whose returned Coroutine is still awaited.
		yield return CharaText("入力の正解または鍵を開ける");

		EventLock(true, true);

		yield return CoroutineCommon.Wait(0.5f);

		// Closes every zoomed view, locks the toolbar, hides the banner under the usual condition
		// and fades out the music before the door tween plays.
		AllBgUpClose();

		EventLock(UI.ToolBarType.All, true);

		//バナー終了
		if (AdManager.Instance != null
			&& !IAPExtention.GetRemoveAdsFlug())
		{
			AdManager.Instance.BannerHide();
		}

		AudioController.StopMusic(0.5f);

		bg.door.Play();
	}

	public void DoorTweenFinish()
	{
		StartCoroutine(IClear());
	}
}
