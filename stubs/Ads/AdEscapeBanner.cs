// Stand-in for the title screen's escape-game banner ad: keeps whether it is shown and records calls.
using UnityEngine;

public class AdEscapeBanner : MonoBehaviour
{
    public bool IsShown { get; private set; }

    public void Init()
    {
        AdManager.History.Add("escape init");
    }

    public void Show()
    {
        IsShown = true;
        AdManager.History.Add("escape show");
    }

    public void Hide()
    {
        IsShown = false;
        AdManager.History.Add("escape hide");
    }
}
