/*
 * Plays a clear-item effect. Play shows the object, plays a sound and the animator's effect state,
 * then marks it playing. Update raises OnEffectEnd once, when the particle system reports stopped.
 */
using System;
using UnityEngine;

public class SparkleEffect : BodyBase
{
    public event Action OnEffectEnd;

    [SerializeField]
    private Animator anima;
    [SerializeField]
    private ParticleSystem sparkle;

    public bool IsPlaying
    {
        get;
        private set;
    }

    void Awake()
    {
        // Starts hidden so nothing shows until Play is called.
        if(IsActive) IsActive = false;
    }

    public void Play()
    {
        if (SceneMerge.GetActiveSceneID() < 8)
        {
            AudioController.StopMusic(0.5f);
        }

        IsActive = true;
        AudioController.Play("clearitem");

        if (anima != null)
        {
            anima.Play("effect");
        }

        IsPlaying = true;
    }

    void Update()
    {
        if (IsPlaying && sparkle.isStopped)
        {
            // IsPlaying is cleared before invoking, so OnEffectEnd fires once per Play.
            IsPlaying = false;
            if (OnEffectEnd != null)
            {
                OnEffectEnd.Invoke();
            }
        }
    }

    private void AnimaFinish()
    {
        // Stopping the particles is what lets Update see isStopped and raise OnEffectEnd.
        if (sparkle != null)
        {
            sparkle.Stop();
        }
    }
}
