/*
 * Interface for a fade driven by a mask cutout, with Range exposing its range value.
 */
using UnityEngine;

public interface IFade {

	void UpdateMaskCutout(float range);

    float Range { get; }
}
