/*
 * Swaps between a normal and a pushed GameObject on each OnChange, so exactly one stays active
 * afterwards; IsPush reports the pushed state.
 */
using UnityEngine;

public class ToggleButton : MonoBehaviour {

	[SerializeField] GameObject normal;
	[SerializeField] GameObject push;

	bool IsNormal {
		get {
			return this.normal.activeSelf;
		}
		set {
			this.normal.SetActive(value);
		}
	}
	public bool IsPush {
		get {
			return this.push.activeSelf;
		}
		private set {
			this.push.SetActive(value);
		}
	}

	public void OnChange() {
		IsNormal = !IsNormal;
		IsPush = !IsNormal;
	}

}
