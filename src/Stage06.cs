/*
 * Runs stage six as tap handlers on top of BaseGameManager, sharing progress through the flags
 * isinput, isscoopget and isshoeopen and through the render and collider state of the Item and Bg
 * objects. Moving the rock exposes the rope, whose pickup gives two items and draws the key. The
 * box's number lock gives access to the scoop, digging makes the key collectable, and washing it
 * yields the usable key. Using that key starts IDoorOpen, and DoorAnimaFinish then runs IClear.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using EscapeSystem;

/// <summary>
/// ステージ6全体
/// </summary>
public class Stage06 : BaseGameManager
{
	/// <summary>アイテムオブジェクト群</summary>
	[SerializeField]
	Item item;
	/// <summary>背景オブジェクト群</summary>
	[SerializeField]
	Bg bg;

	/// <summary>
	/// The door animator, the box's number lock and its answer sit on the class itself rather than
	/// in Bg; the length of answer is also the number of entries Input_OnCheck waits for.
	/// </summary>
	public Animator door;
	public CountLock input;
	public List<int> answer;

	/// <summary>
	/// isinput is set once the box code is solved and makes OnUpBox open the box instead of the
	/// keypad; isscoopget keeps the scoop hidden on reopening after it was taken; isshoeopen blocks
	/// a repeat opening of the shoe box.
	/// </summary>
	bool isinput;
	bool isscoopget;
	bool isshoeopen;
	Vector3 shoeclose;

	/// <summary>アイテムオブジェクト群</summary>
	[Serializable]
	public class Item
	{
		/// <summary>紐</summary>
		public BgObjEvent rope;
		/// <summary>鍵</summary>
		public BgObjEvent key;
		/// <summary>スコップ</summary>
		public BgObjEvent scoop;
	}

	/// <summary>背景オブジェクト群</summary>
	[Serializable]
	public class Bg
	{
		public Transform shoedoor;
		public BgObjEvent windowrope;
		public BgObjEvent boxopen;
		/// <summary>
		/// 穴
		/// 初期状態ではRenderされていない。
		/// </summary>
		public BgObjEvent hole;
		/// <summary>
		/// RopeCollぶれ防止
		/// </summary>
		public BgObjEvent keyuse;
		/// <summary>
		/// 岩が動いた後の後ろの穴あき
		/// </summary>
		public BgObjEvent rockmask;
		/// <summary>
		/// 紐をレール付近にはさんだ時の狭まったVer背景
		/// </summary>
		public BgObjEvent windowropeback;
		/// <summary>
		/// 鍵を使用したときのドアVer
		/// </summary>
		public BgObjEvent keyusedoor;
		/// <summary>
		/// 扉
		/// </summary>
		public BgObjEvent doorobj;
		public TweenExtension.TweenObject rockbg;
		public TweenExtension.TweenObject rock;
		public Animator shoeopen;
	}
	#region 初期化
	/// <summary>
	/// 初期化処理。
	/// </summary>
	protected override IEnumerator IInit()
	{
		yield return StartCoroutine(base.IInit());

		//奥の座標からスタート
		BgMove("庭", "庭");

		//ゲーム進行に必要な処理
		stagebehavior.Init(this);

		//ステージの場所のテキストを入れる
		stagebehavior.SetLocation("庭");

		//クリアアニメーションのイベント設定
		if ((fadetime > 0f) && clearanima)
		{
			GetClear.FadeInit(fadetime, GetClear.EventStart);
		}

		GetClear.OnShow += IClean;

		OnBgShowEvent += (bgtag) => { OnBgShow(bgtag); };
		OnBgCloseEvent += (bgtag) => { OnBgClose(bgtag); };

		// World position of the shoe box door, read before play so CloseShoeBox can put it back.
		shoeclose = bg.shoedoor.position;

		input.OnCheck += Input_OnCheck;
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

	public void OnUpShoeBox()
	{
		// A second tap while open does nothing; input stays locked until KokeshiAnimaEnd.
		if (isshoeopen) return;

		isshoeopen = true;

		EventLock(true, true);

		AudioController.Play("door_open");

		bg.shoeopen.Play("open");
	}

	public void KokeshiAnimaEnd()
	{
		EventLock(false, true);
	}

	public void CloseShoeBox()
	{
		isshoeopen = false;

		// Clearing the flag lets the next tap play the open animation again.
		bg.shoedoor.position = shoeclose;
	}

	public void OnUpRock()
	{
		// Both tweens start together; RockTweenFinish later turns off the rock collider, enables
		// the rope and unlocks input.
		bg.rock.PlayForward();
		bg.rockbg.PlayForward();

		EventLock(true, true);

		TextWindowShow_Stage("岩を動かす");
	}

	public void RockTweenFinish()
	{
		bg.rock.IsColl = false;

		item.rope.IsColl = true;

		EventLock(false, true);
	}

	public void OnItemRope()
	{
		item.rope.IsActive = false;
		// The key is drawn from here on, but its collider stays off until OnUpRockUnder digs the
		// hole, so it cannot be taken yet.
		bg.hole.IsColl = true;
		item.key.IsRender = true;
		GetItem.ItemGet("item_6_string", "ひも", true);
		GetItem.ItemGet("item_7_tool_1", "棒", false);
		stagebehavior.OnBgUpShow("ひも");
		TextWindowShow_Stage("紐ゲット");
	}

	public void OnUpWindowRope()
	{
		// First use needs the string selected and only draws the rope; once the rope is drawn,
		// every tap opens the close-up view instead.
		if (!bg.windowrope.IsRender)
		{
			if (GetItem.SelectedItem == "ひも")
			{
				GetItem.ItemUsed("ひも");
				bg.windowrope.IsRender = true;
				bg.windowropeback.IsRender = true;
				TextWindowShow_Stage("紐を使用");
			}
		}
		else
		{
			stagebehavior.OnBgUpShow("廊下_北_窓_ひも");
		}
	}

	public void OnUpBox()
	{
		// Three states: before the code is solved the keypad view opens; afterwards a closed box
		// is opened, showing the scoop only while isscoopget is false; an already open box ignores
		// the tap.
		if (!isinput)
		{
			stagebehavior.OnBgUpShow("箱テンキー");
		}
		else if (!bg.boxopen.IsRender)
		{
			AudioController.Play("shelf_box_open");
			bg.boxopen.IsRender = true;

			if (!isscoopget)
			{
				item.scoop.IsRender = true;
				item.scoop.IsColl = true;
			}
		}
	}

	public void BoxUpClose()
	{
		// Closing the view always resets the box to closed, so OnUpBox opens it again next time.
		bg.boxopen.IsRender = false;
		item.scoop.IsRender = false;
		item.scoop.IsColl = false;
	}

	public void BoxInputClose()
	{
		input.Clear();
	}

	void Input_OnCheck(List<int> value)
	{
		// Shorter input is ignored until every answer entry is in; a full-length wrong entry gets
		// Error and the refusal text.
		if (value.Count < answer.Count) return;

		if (MyExtention.ListEqual(value, answer))
		{
			input.Finish();
			EventLock(true, true);
			StartCoroutine(IBoxOpen());
		}
		else
		{
			input.Error();
			TextWindowShow_Common("開かない(佐吉)");
		}
	}

	IEnumerator IBoxOpen()
	{
		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("lock_open");

		yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(佐吉)");

		//箱を開ける・・ 閉じるまで操作不能
		EventLock(true, true);

		OnBgUpClose();

		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("shelf_box_open");

		// Setting isinput here, after the text and delay, is what switches OnUpBox to its open-box
		// branch.
		isinput = true;

		bg.boxopen.IsRender = true;

		item.scoop.IsRender = true;

		item.scoop.IsColl = true;

		EventLock(false, true);
	}

	public void OnItemScoop()
	{
		isscoopget = true;
		item.scoop.IsActive = false;
		GetItem.ItemGet("item_6_scoop", "スコップ", true);
		stagebehavior.OnBgUpShow("スコップ");
		TextWindowShow_Stage("スコップゲット");
	}

	public void OnUpRockUnder()
	{
		if (GetItem.SelectedItem == "スコップ")
		{
			AudioController.Play("st_6_dig");
			GetItem.ItemUsed("スコップ");
			// Digging enables the key's collider, shows the hole and turns off the hole's collider
			// and the rock mask.
			item.key.IsColl = true;
			bg.hole.IsRender = true;
			bg.hole.IsColl = false;
			bg.rockmask.IsActive = false;
			TextWindowShow_Stage("穴を掘る");
		}
		else
		{
			TextWindowShow_Stage("地面の千切れた紐_取れない");
		}
	}

	public void OnItemKey()
	{
		item.key.IsActive = false;
		GetItem.ItemGet("item_6_key_1", "鍵汚れ", true);
		stagebehavior.OnBgUpShow("鍵汚れ");
		TextWindowShow_Stage("泥だらけの物ゲット");
	}

	public void OnUpShishiodoshi()
	{
		// Only the dirty key is consumed here, replaced by the clean one that OnUpClearKey
		// accepts.
		if (GetItem.SelectedItem == "鍵汚れ")
		{
			AudioController.Play("st_6_wash");
			GetItem.ItemUsed("鍵汚れ");
			GetItem.ItemGet("item_6_key_2", "鍵", true);
			stagebehavior.OnBgUpShow("鍵");
			TextWindowShow_Stage("水で洗う");
		}
	}

	public void OnUpClearKey()
	{
		if (GetItem.SelectedItem == "鍵")
		{
			GetItem.ItemUsed("鍵");
			bg.keyusedoor.IsRender = true;
			bg.keyuse.IsRender = true;
			EventLock(true, true);
			StartCoroutine(IDoorOpen());
		}
	}

	IEnumerator IDoorOpen()
	{
		//0.5秒あける
		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("lock_open");

		yield return TextWindowEventShow_Common("入力の正解または鍵を開ける(佐吉)");

		EventLock(true, true);

		OnBgUpClose();

		yield return CoroutineCommon.Wait(0.5f);

		AudioController.Play("door_open");

		//画像が白くなるまで操作不能
		door.Play("open");

		// The static door object is hidden after the animation starts; DoorAnimaFinish then starts
		// IClear.
		bg.doorobj.IsRender = false;
	}

	public void DoorAnimaFinish()
	{
		StartCoroutine(IClear());
	}

	public void RockUpText()
	{
		// Text shows only while the rock's collider is on, which RockTweenFinish turns off.
		if (bg.rock.IsColl)
		{
			TextWindowShow_Common("岩");
		}
	}
}
