/*
 * Removes screws one tap at a time. OnScrew asks OnTapEbent whether a tap counts, then disables
 * that screw's collider and plays its rotation and alpha tween while counting taps. TweenFinish,
 * called when a tween ends, disables the given collider and raises OnFinish once the count equals
 * the number of screws.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameExtention;
using EscapeSystem;

public class TweenScrew : MonoBehaviour {

	public event Func<bool> OnTapEbent ;
	public event Action<int> OnTapFinishEbent = null;
	public event Action OnFinish = null;

	private int finishcount;

	[SerializeField] private List<TweenObj> screws = new List<TweenObj>();
	[SerializeField] private List<BgObjEvent> screwobjs = new List<BgObjEvent>();

	public void Init(){
		for(int i = 0; i < screws.Count; i++) {
			this.screws[i].Init();
		}
	}

	public void OnScrew(int index){
		// Needs a subscriber; with several, only the last handler's return value decides.
		if(!this.OnTapEbent()) {
			return;
		}
		this.finishcount++;
		screwobjs [index].IsColl = false;
		screws [index].Play (GameExtention.TweenObjExtention.TweenerType.Rotation | GameExtention.TweenObjExtention.TweenerType.Alpha, true);

		if (OnTapFinishEbent != null) {
			OnTapFinishEbent (finishcount);
		}
	}

	public void TweenFinish(Collider2D coll){
		coll.enabled = false;
		if (OnFinish != null) {
			// The count rises on tap, not on finish, so the last tween to end decides when
			// OnFinish fires.
			if(finishcount == screws.Count) {
				OnFinish();
			}
		}
	}
}
