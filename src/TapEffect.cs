/*
 * Emits a burst of particles where the player taps this object's collider, on press or on release
 * depending on taptype. The mouse position is converted to world space through viewcamera and
 * keeps the effect's existing depth. The particle system is moved there before emitting.
 */
using UnityEngine;

public class TapEffect : MonoBehaviour
{
    [SerializeField]
    private TapType taptype;
    [SerializeField]
    private ParticleSystem effect;
    /// <summary>
    /// Particles per tap; Emit adds them at once, apart from the system's normal emission.
    /// </summary>
    [SerializeField]
    private int emitcount = 5;
    [SerializeField]
    private Camera viewcamera;

    enum TapType
    {
        DOWN,
        UP
    }

    private Transform effect_transform;
    /// <summary>
    /// Caches effect.transform on first use.
    /// </summary>
    private Transform EffectTransform
    {
        get
        {
            if (effect_transform == null)
            {
                effect_transform = effect.transform;
            }

            return effect_transform;
        }
    }

    private Vector3 EffectPositoon
    {
        get
        {
            return EffectTransform.position;
        }

        set
        {
            EffectTransform.position = value;
        }
    }

    void OnMouseDown()
    {
        if (taptype != TapType.DOWN) return;
        CreateEffect();
    }

    void OnMouseUp()
    {
        if (taptype != TapType.UP) return;
        CreateEffect();
    }

    private void CreateEffect()
    {
        // Input.mousePosition has z 0, so the converted z is discarded and replaced by the
        // effect's own z to keep its depth.
        Vector3 pos = viewcamera.ScreenToWorldPoint(Input.mousePosition);
        pos.z = EffectPositoon.z;
        EffectPositoon = pos;
        effect.Emit(emitcount);
    }
}
