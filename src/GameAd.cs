/*
 * Adds a parameterless MenuAd method to the AdManager base.
 */
using UnityEngine;

public class GameAd : AdManager {

    private string menu_inter;

    public void MenuAd() {
    }
}
