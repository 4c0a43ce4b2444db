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
        var tid = SceneMerge.GetActiveSceneID().ToString("d2");
        var id1 = 0;
        var id2 = 0;
        int.TryParse(tid[1].ToString(), out id1);
        int.TryParse(tid[0].ToString(), out id2);
        stageid[0].sprite = numbers[id1];
        stageid[1].sprite = numbers[id2];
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
