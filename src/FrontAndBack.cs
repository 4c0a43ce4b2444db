/*
 * Shows either the front or the back GameObject and records which one in IsFront; when enabletype
 * is ON, each OnEnable shows the front.
 */
using UnityEngine;

public class FrontAndBack : MonoBehaviour {

	/// <summary>
	/// 열림 유형.
	/// </summary>
	enum Enable {
        OFF,
        ON
    }

	[SerializeField]
	Enable enabletype;

	[SerializeField]
    GameObject front = null;

	[SerializeField]
    GameObject back = null;

	[SerializeField]
    string sound;

    public bool IsFront {
        get;
        private set;
    }

    void OnEnable() {
        if(enabletype == Enable.ON) {OnSwitch(true);}
    }

    public void OnSwitch(bool isfront) {
        // The two objects are always set opposite to each other.
        front.SetActive(isfront);
        back.SetActive(!isfront);
        IsFront = isfront;
    }

    public void OnFront() {
        OnSwitch(false);
    }

    public void OnBack() {
        OnSwitch(true);
    }

}
