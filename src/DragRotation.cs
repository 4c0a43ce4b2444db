/*
 * Turns a disc to follow a drag and counts complete passes over a set of 2D colliders. OnDown
 * records the starting angles of a pointer Transform and of the disc. Each OnDrag aims the pointer
 * at the tap point and rotates the disc by the angle the pointer has swept. When the point has
 * entered every collider in colls, count rises and the colliders stay disabled until the point
 * leaves the exitcolls entry at the last hit index. OnRotationCheck receives the running count on
 * every drag, and OnRelease ends the drag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using EscapeSystem;

/// <summary>
/// 回すのはレイを飛ばす物なので
/// レイを飛ばす物の値を監視する
/// </summary>
public class DragRotation : MonoBehaviour {

	[System.Serializable]
	class CollObj {
		[SerializeField] Collider2D coll;
		public bool IsColl { 
			get {
				return this.coll.enabled;
			} 
			set {
				this.coll.enabled = value;
			}
		}
		public bool IsHit{ get; set;}
		public bool IsExit{ get; set;}
		public Bounds GetBounds{
			get{
				return this.coll.bounds;
			}
		}
	}

	[Flags] public enum Direction : int {
        Right = 1,		
		Left = 2,
		ALL = Right | Left
	} 

	private enum ObjType : int {
		Bg = 0,
		Up = 1
	}
		
	[SerializeField] ObjType objetype = ObjType.Up;

	[SerializeField] Transform dummypointer;	// 操作者　（回す方向にむけるやつ）
	[SerializeField] Transform disc;			// 表示物　(回されるやつ）


	Direction _direction = Direction.Left;
	public Direction direction {
		get {
			return this._direction;
		}
		set {
			this._direction = value;
		}
	}

	[SerializeField] List<CollObj> colls;		// まだぶつかってないやつ
	bool collcheck;								// 次のコールを判定
	int lastcoll;
	[SerializeField] List<Collider2D> exitcolls;// 一度抜けたやつ

	float dummyoffset;		// オリジナル位置からのオフセット
	float discoffset;
	bool isdown;
	int count;
	public onRotationCheck OnRotationCheck;

	/// <summary>
	/// Repeated presses while already held are ignored, so the start angles and count are not reset
	/// mid-drag.
	/// </summary>
	public void OnDown() {
		if (isdown == true) {
			return;
		}
		isdown = true;

		LockAtDummy ();

		// Angles are captured after aiming the pointer, so the disc does not jump on the first
		// drag.
		dummyoffset = dummypointer.eulerAngles.z;
		discoffset = disc.eulerAngles.z;
		count = 0;
		for (int i = 0; i < colls.Count; i++) {
			colls [i].IsHit = false;
		}
	}

	void LockAtDummy() {
		Vector3 targetpos = objetype == ObjType.Up ? InputEventTrigger.UpTapPoint : InputEventTrigger.BgTapPoint;
		dummypointer.LookAt (targetpos, Vector3.forward);	// ダミーの向きを 動かしたい方向へ向ける
	}

	public void OnDrag() {

        if(isdown == false) {

            return;
        }

		LockAtDummy ();

		// The disc turns opposite to the pointer's z change: with disc 30 and pointer 90 at press,
		// a pointer at 60 gives 30 + (90 - 60) = 60 degrees.
		float cur = discoffset + (dummyoffset - dummypointer.eulerAngles.z);

		Vector3 disceuler = disc.eulerAngles;
		disceuler.z = cur;
		disc.eulerAngles = disceuler;

		// ここでポインターが当たってるか当たってないかをみる 
		Vector3 target = objetype == ObjType.Up ? InputEventTrigger.UpTapPoint : InputEventTrigger.BgTapPoint;

		// まだ コールしていない 
		if (!this.collcheck) {
			// At most one not-yet-hit collider is marked per drag, and its index goes to lastcoll;
			// the order of entry does not matter.
			for (int i = 0; i < colls.Count; i++) {
				var collobj = colls [i];
				var bounds = collobj.GetBounds;
				if (bounds.Point2DContains (target) && !collobj.IsHit) {
						collobj.IsHit = true;
						lastcoll = i;
					break;
				}
			}
		} else {
			// lastcoll is an index into colls, so exitcolls needs an entry at every index that
			// colls has.
			var bounds = this.exitcolls[lastcoll].bounds;
			if (!bounds.Point2DContains(target)) {
				this.collcheck = false;
				for(int i = 0; i < this.colls.Count; i++) {
					this.colls[i].IsColl = true;
				}
			}
		}

			// Runs on every drag; an empty colls list counts as complete every time, so count
			// rises with each drag.
			var countheart = colls.Count(element => element.IsHit);
			if (countheart == this.colls.Count) {		// 判定が揃ってたら
				collcheck = true;						// 次に入ったやつを無視する
				count++;
				for(int i = 0; i < colls.Count; i++) {
					colls[i].IsHit = false;
					colls [i].IsColl = false;
				}
			}

        // 脱出ゲーム用の ebent function に　当たったら　で
        // onrotation チェックのコールの中に　イベントを書く
        if (OnRotationCheck != null) {
			OnRotationCheck (count);
		}
	}


	/// <summary>
	/// Leaves collcheck and count untouched; count is reset only by the next OnDown.
	/// </summary>
	public void OnRelease(){
		isdown = false;
		for (int i = 0; i < colls.Count; i++) {
			colls [i].IsHit = false;
			colls[i].IsColl = true;
		}
	}

}
