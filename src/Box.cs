/*
 * Swaps a box between its closed and open objects, optionally playing the open sound. With
 * enabletype ON, the box resets to closed each time the component is enabled.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    [SerializeField]
    private Enable enabletype;
    [SerializeField]
    private GameObject close;
    [SerializeField]
    private GameObject open;

    enum Enable
    {
        OFF,
        ON
    }

    public bool IsOpen
    {
        get;
        private set;
    }

    void OnEnable()
    {
        // The reset passes issound false, so enabling the object never plays audio.
        if (enabletype == Enable.ON)
        {
            BoxSwitch(false, false);
        }
    }

    public void OnOpen(bool issound)
    {
        BoxSwitch(true, issound);
    }

    public void OnClose(bool issound)
    {
        BoxSwitch(false, issound);
    }

    private void BoxSwitch(bool isopen, bool issound)
    {
        close.SetActive(!isopen);
        open.SetActive(isopen);
        if (issound)
        {
            AudioController.Play("shelf_box_open");
        }
    }
}
