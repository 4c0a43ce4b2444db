/*
 * Stage manager that keeps the base initialization and fade-end coroutines and changes only the
 * exit-door request. Before the stage is cleared, the request only shakes the door through OnTap.
 * After clearing, it runs the base opening with the same isfirst value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using EscapeSystem.ObjReference;
using EscapeSystem.ObjReferenceInterface;

public class GameStage00 : BaseGameManager
{
    protected override IEnumerator IInit()
    {
        yield return StartCoroutine(base.IInit());
    }

    protected override IEnumerator IFadeEnd()
    {
        yield return StartCoroutine(base.IFadeEnd());
    }

    protected override void EscapeDoorOpen(bool isfirst = true)
    {
        if (!IsCleared)
        {
            GetEscapeDoor.OnTap();
        }
        else
        {
            base.EscapeDoorOpen(isfirst);
        }
    }
}
