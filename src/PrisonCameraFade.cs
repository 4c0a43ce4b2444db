using UnityEngine;

/// <summary>
/// Extends CameraFade with a serialized Animation field, chains, set in the Inspector.
/// </summary>
public class PrisonCameraFade : CameraFade {

	[SerializeField] private Animation chains;
}
