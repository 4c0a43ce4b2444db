/*
 * Exposes Execute, which calls SetActive(false) on the given SpriteRenderer.
 */
using UnityEngine;

public class GameObjInActive : MonoBehaviour {

    public void Execute(SpriteRenderer sprite) {
        sprite.SetActive(false);
    }

}
