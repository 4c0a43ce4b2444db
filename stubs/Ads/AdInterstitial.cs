// Stand-in for the ad plugin's interstitial and reward-movie controller: records each show; a movie plays for MovieSeconds.
using System.Collections;
using AdExtension;
using UnityEngine;

public class AdInterstitial : AdExtension.Singleton<AdInterstitial>
{
    /// <summary>Set before leaving the app for a link, so the resume shows no interstitial.</summary>
    public static bool IsExclusion { get; set; }

    /// <summary>The stand-in always has a movie ready.</summary>
    public static bool IsMovie { get { return true; } }

    public static event MovieEvent OnMovieEvent;

    public const float MovieSeconds = 1f;

    public void Init()
    {
        AdManager.History.Add("interstitial init");
    }

    public void InterstitialShow()
    {
        AdManager.History.Add("interstitial show");
    }

    public void StageSelectAdShow()
    {
        AdManager.History.Add("interstitial stageselect");
    }

    public void MovieShow()
    {
        StartCoroutine(IMovie());
    }

    private IEnumerator IMovie()
    {
        Raise(MovieState.PLAY);
        yield return new WaitForSeconds(MovieSeconds);
        Raise(MovieState.FINISH);
    }

    private void Raise(MovieState state)
    {
        AdManager.History.Add("movie " + state);
        if (OnMovieEvent != null)
            OnMovieEvent(AdMovieType.None.ToString(), state, null);
    }

    /// <summary>Releases the movie and its listeners.</summary>
    public void MovieDispose()
    {
        OnMovieEvent = null;
        AdManager.History.Add("movie dispose");
    }
}
