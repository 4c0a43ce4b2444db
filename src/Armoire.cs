/*
 * Plays the armoire's opening sound and animation, and on closing puts the cover back at the local
 * position recorded in Awake, so every open-close cycle starts from the same cover placement.
 */
using UnityEngine;
using EscapeSystem;

public class Armoire : MonoBehaviour
{
    [SerializeField]
    Animator armoire;
    [SerializeField]
    BgObjEvent armoire_cover;

    bool is_armoireopen;

    Vector3 init_armoire_cover;

    private void Awake()
    {
        init_armoire_cover = armoire_cover.LocalPosition;
    }

    public void OnArmoire()
    {
        AudioController.Play("door_open");
        is_armoireopen = true;
        armoire.Play("open");
    }

    public void ArmoireClose()
    {
        is_armoireopen = false;
        armoire_cover.LocalPosition = init_armoire_cover;
    }
}
