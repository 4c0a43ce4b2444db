/*
 * Plays the assigned Animation's named clip, or its default clip when the name is null or empty.
 */
using UnityEngine;

public class AnimationPlay : MonoBehaviour {

	/// <summary>
	/// 애니메이션 컨포넌트.
	/// </summary>
	[SerializeField]
	private Animation self = null;

	public void Play() {
		Play(null);
	}

	public void Play(string animaname) {
		if(self != null) {
			if(string.IsNullOrEmpty(animaname)) {
				self.Play();
			}
			else {
				self.Play(animaname);
			}
		}
	}

}
