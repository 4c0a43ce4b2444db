using UnityEngine;
using UnityEngine.Advertisements;

public class GameAd : AdManager {

    private string menu_inter;

    public void MenuAd() {
    }
}
