/*
 * A lock whose text-mesh buttons each cycle through labels when tapped, using either the
 * serialized labels or the digits 0 to 9. Awake sets every button to the first label and fills
 * tapcounts and inputs, one entry per button. OnTextMesh advances one button, plays a sound, and
 * raises OnStringChange and OnCheck with all current inputs joined. Once IsAnswer is set, taps are
 * ignored.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using StageExtension;

public class Text3DLock : MonoBehaviour {

	public enum InputType: int{
		STRING = 0,
		NUMBER
	}


	public event PushedKeyCheckToString OnCheck;
	public event Action<ButtonTextMesh> OnStringChange;
	[SerializeField] private InputType inputtype;
	[SerializeField, Malee.Reorderable] StringList labels;
	private List<string> number_labels = new List<string>{
		"0",
		"1",
		"2",
		"3",
		"4",
		"5",
		"6",
		"7",
		"8",
		"9"
	};

	[SerializeField,Malee.Reorderable] ButtonTextMeshList buttons;
	[SerializeField] Sprite pushed;
	private bool isanswer;
	public bool IsAnswer {
		get {
			return this.isanswer;
		}
		set {
			this.isanswer = value;
		}
	}
	private List<int> tapcounts = new List<int>();
	private List<string> inputs = new List<string>();

	/// <summary>
	/// Drops OnCheck subscribers on destroy; OnStringChange keeps its handlers.
	/// </summary>
	void OnDestroy() {
		if(this.gameObject == null) {
			return;
		}
		this.OnCheck = null;
	}

	/// <summary>
	/// Must run before OnTextMesh, since tapcounts and inputs are indexed by button; STRING mode
	/// needs at least one label.
	/// </summary>
	void Awake(){
		for (int i = 0; i < buttons.Count; i++) {
			if (inputtype == InputType.STRING) {
				buttons [i].Text = labels [0];
			} else if (inputtype == InputType.NUMBER) {
				buttons [i].Text = number_labels [0];
			}
			tapcounts.Add (0);
			inputs.Add(buttons[i].Text);
		}
	}

	public void OnTextMesh(int index){
		if (IsAnswer) {
			return;
		}
		AudioController.Play ("lock_btn");
		int nextindex;
		nextindex = tapcounts [index];
		if (inputtype == InputType.STRING) {
			// Wraps after the last label: with 3 labels, index 2 goes back to 0, so taps cycle 0,
			// 1, 2, 0.
			nextindex = nextindex >= labels.Count - 1 ? 0 : ++nextindex;
			buttons [index].Text = labels [nextindex];
		} else if (inputtype == InputType.NUMBER) {
			nextindex = nextindex >= number_labels.Count - 1 ? 0 : ++nextindex;
			buttons [index].Text = number_labels [nextindex];
		}
		tapcounts [index] = nextindex;
		// Only the tapped slot changes, but OnCheck still receives the whole combination.
		inputs [index] = buttons [index].Text;
		if (this.OnStringChange != null) {
			OnStringChange (buttons [index]);
		}
		if (OnCheck != null) {
			OnCheck (this.inputs.Join());
		}
	}

}
