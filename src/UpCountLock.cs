/*
 * Records button taps in order and sends the whole sequence to OnCheck after each tap. A tapped
 * button's collider is disabled and its normal image hidden until a 0.1-second delayed callback
 * restores them. Clear empties the sequence unless IsAnswer is set.
 */
using UnityEngine;
using System.Collections.Generic;
using EscapeSystem;
using GameExtention;
using StageExtension;

public class UpCountLock : MonoBehaviour {

	public event PushedKeyCheck OnCheck;

	public bool IsAnswer { get; set; }
	[SerializeField] List<UpObjEvent> buttons;
	[SerializeField] List<GameObject> normals;
	List<int> pushkeys = new List<int>();

	public void Clear(){
		if (IsAnswer) {
			return;
		}
		pushkeys.Clear ();
	}

	// コレクタから呼ばれる
	public void OnButtonTap(int index) {
		if (IsAnswer) {
			return;
		}
		buttons [index].IsColl = false;
		pushkeys.Add (index);

		// With no normals list, or an index beyond it, only the collider is restored.
		if (normals != null) {
			// おす画像が 存在する
			if (normals.Count > index) {
				normals[index].IsActive(false);

				CoroutineCommon.Wait(0.1f,()=>{
					buttons [index].IsColl = true;
					normals[index].IsActive(true);
				});
			} else {
				CoroutineCommon.Wait (0.1f, () => {
					buttons [index].IsColl = true;
				});
			}
		} else {
			CoroutineCommon.Wait (0.1f, () => {
				buttons [index].IsColl = true;
			});
		}

		// pushkeys grows until Clear, so taps on 2, 0, 2 arrive as that whole list, not just the
		// last index.
		if (OnCheck != null) {
			OnCheck (pushkeys);
		}
	}

}
