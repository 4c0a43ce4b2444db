/*
 * Background camera that adds an optional blur image effect and an overlay GameObject. Init must
 * run before IsBlur does anything, because it fetches the BlurOptimized component. It also tints
 * the overlay sprite and hides the overlay.
 */
using UnityEngine;
using GameExtention;
using UnityStandardAssets.ImageEffects;

public class BgCamera : BaseCamera {

	public enum BgEffect : int {
		OFF = 0,
		ON
	}

	public enum BgGauss : int {
		OFF = 0,
		ON
	}

	// 上画面を見ている時の、上画面 のエフェクト
	[SerializeField] GameObject upeffect_obj;
	[SerializeField] Gauss gauss;
	public BgEffect bgeffect;
	public BgGauss bggauss;
	public bool IsBlur{
		get{
			return blur != null ? blur.enabled : false;
		}
		set{
			if(blur != null) {
				this.blur.enabled = value;
			}
		}
	}
	BlurOptimized blur;
	SpriteRenderer upeffect_sprite;
	public bool IsUpEffect {
		get {
			bool active = false;
			if (this.upeffect_obj != null) {
				active = this.upeffect_obj.activeSelf;
			}
			return active;
		}
		set {
			// Showing or hiding through IsUpEffect only takes effect when bgeffect is ON;
			// IsUpEffectObj skips that check and has no null guard.
			if (this.upeffect_obj != null && this.bgeffect == BgEffect.ON) {
				this.upeffect_obj.SetActive (value);
			}
		}
	}

    public bool IsUpEffectObj
    {
        get
        {
            return upeffect_obj.activeSelf;
        }
        set
        {
            upeffect_obj.SetActive(value);
        }
    }

	public void Init() {
		this.blur = CacheGameObject.GetComponent<BlurOptimized>();

		if(this.upeffect_obj != null) {
			this.upeffect_sprite = this.upeffect_obj.GetComponent<SpriteRenderer>();
            this.upeffect_sprite.SetColor(0.6f);
		}

		if(this.IsGaussEnable() == false && this.upeffect_sprite != null) {
			this.upeffect_sprite.SetColor(0.6f);
		}

		
		// Leaves the overlay hidden after Init, but only when bgeffect is ON, since the setter
		// ignores other cases.
		if(this.IsUpEffect) {
			this.IsUpEffect = false;
		}
	}

	bool IsGaussEnable() {
		return false;
	}
}
