/*
 * A lock made of toggle buttons: each tap flips one button and sends OnCheck a list holding 1 for
 * each pushed button and 0 for the rest. Taps are ignored once IsAnswer is set.
 */
using UnityEngine;
using System.Collections.Generic;
using StageExtension;

public class ToggleLock : MonoBehaviour {

	public event PushedKeyCheck OnCheck;

	public bool IsAnswer { get; set; }

	[System.Serializable]
	public class ToggleButtonList : Malee.ReorderableArray<ToggleButton>{}

	[SerializeField, Malee.Reorderable] ToggleButtonList buttons;
	List<int> pushkeys = new List<int>();

	void Awake(){
		// Makes one slot per button, all starting at 0, to match their initial state.
		for(int i = 0; i < buttons.Count; i++) {
			this.pushkeys.Add(0);
		}
	}

	// コレクタから呼ばれる
	public void OnButtonTap(int index) {
		if (IsAnswer) {
			return;
		}

		AudioController.Play("lock_btn");

		buttons[index].OnChange();

		// OnCheck gets this same list on every tap, so a handler keeping it will see later
		// changes.
		this.pushkeys [index] = buttons[index].IsPush ? 1 : 0;

		if (OnCheck != null) {
			OnCheck (this.pushkeys);
		}
	}

}
