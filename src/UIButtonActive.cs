/*
 * Two public methods that activate or deactivate whichever GameObject they are given.
 */
using UnityEngine;

public class UIButtonActive : MonoBehaviour {

	public UIButtonActive()
	{
	}

    public void Active(GameObject button)
    {
        button.SetActive(true);
    }

    public void InActive(GameObject button)
    {
        button.SetActive(false);
    }
}
