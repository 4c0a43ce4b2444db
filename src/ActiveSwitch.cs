/*
 * Shows or hides one target, either a whole GameObject or just a SpriteRenderer, depending on the
 * serialized objtype; OnSwitch flips the current state, while OnActive and OnInActive force it on
 * or off.
 */
using UnityEngine;

/// <summary>
/// gameobject のアクティブを切り替える用
/// </summary>
public class ActiveSwitch : MonoBehaviour {

    enum Type:int{
        GameObject=0,
        Sprite
    }

    [SerializeField] Type objtype;
    [SerializeField] GameObject obj;
    [SerializeField] SpriteRenderer sprite;


    public void OnSwitch() {
        if (this.objtype == Type.GameObject) {
            obj.SetActive(!obj.activeSelf);
        } else if(this.objtype == Type.Sprite) {
            sprite.enabled = !sprite.enabled;
        }
    }

    public void OnActive() {
        _ActiveSwitch(true);
    }

    public void OnInActive() {
        _ActiveSwitch(false);
    }

    /// <summary>
    /// Unlike OnSwitch, any type other than GameObject falls through to the sprite branch, so only
    /// the reference matching objtype needs assigning.
    /// </summary>
    void _ActiveSwitch(bool isactive) {
        if(this.objtype == Type.GameObject) {
            this.obj.SetActive(isactive);
        } else {
            this.sprite.enabled = isactive;
        }
    }


}
