/*
 * Shows at most one of three shelf drawers open after any open call, by toggling a pair of objects
 * per drawer: entry 0 is the closed look and entry 1 the open look. Opening a drawer first closes
 * all three silently; closing touches only that drawer.
 */
using Malee;
using UnityEngine;
using StageExtension;

public class Bg1_Shelf : MonoBehaviour
{
    [SerializeField]
    [Reorderable]
    private BgObjEventMultiList drawers;

    /// <summary>
    /// Both entries of a drawer are set together, so exactly one of its two looks is active. The
    /// index must be 0, 1 or 2, and drawers needs at least three pairs.
    /// </summary>
    private void DrawerSwitch(int index, bool isopen, bool issound)
    {
        drawers[index][0].IsActive = !isopen;
        drawers[index][1].IsActive = isopen;
        if (issound)
        {
            AudioController.Play("drawer");
        }
    }

    public void AllClose()
    {
        DrawerSwitch(0, false, false);
        DrawerSwitch(1, false, false);
        DrawerSwitch(2, false, false);
    }

    public void OnOpenTopDrawer(bool issound)
    {
        // Closing everything without sound first leaves only the newly opened drawer shown open.
        AllClose();
        DrawerSwitch(0, true, issound);
    }

    public void OnCloseTopDrawer(bool issound)
    {
        DrawerSwitch(0, false, issound);
    }

    public void OnOpenCenterDrawer(bool issound)
    {
        AllClose();
        DrawerSwitch(1, true, issound);
    }

    public void OnCloseCenterDrawer(bool issound)
    {
        DrawerSwitch(1, false, issound);
    }

    public void OnOpenBottomDrawer(bool issound)
    {
        AllClose();
        DrawerSwitch(2, true, issound);
    }

    public void OnCloseBottomDrawer(bool issound)
    {
        DrawerSwitch(2, false, issound);
    }
}
