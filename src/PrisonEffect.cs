/*
 * Shows the current stage number as two digit sprites and plays a chain animation. AnimaEffect
 * fades out the loading text, plays the chains to the end and then hides them; callers can yield
 * on the returned Coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PrisonEffect : MonoBehaviour
{
    [SerializeField]
    private Animation chains;
    [SerializeField]
    private List<Image> stageid;
    [SerializeField]
    private List<Sprite> numbers;
    private bool ischainfinish;

    public void Init()
    {
        // IDs are padded to two digits, so 7 becomes "07": ones 7 goes to stageid[0] and tens 0 to
        // stageid[1]. numbers must be ordered by digit value.
        var idtext = SceneMerge.GetActiveSceneID().ToString("d2");
        var ones = 0;
        var tens = 0;
        int.TryParse(idtext[1].ToString(), out ones);
        int.TryParse(idtext[0].ToString(), out tens);
        stageid[0].sprite = numbers[ones];
        stageid[1].sprite = numbers[tens];
    }

    public Coroutine AnimaEffect()
    {
        chains.gameObject.SetActive(true);
        return StartCoroutine(IAnimaEffect());
    }

    public void ChainAnimaFinish()
    {
        ischainfinish = true;
    }

    IEnumerator IAnimaEffect()
    {
        yield return CameraFade.ILoadingTextFadeOut(0.1f);
        chains.Play();
        yield return new WaitWhile(() => chains.isPlaying);
        chains.gameObject.SetActive(false);
        yield return null;
    }
}
