// Stand-in for Audio Toolkit's AudioController, AudioObject and SingletonMonoBehaviour: volumes, what plays and for how long; no sound is made.
// The static API works with or without an AudioController in the scene (the game checks Instance before some sounds).
// Every clip is a blank placeholder ClipLength seconds long on the virtual clock; music loops until stopped.
// An id's category is "BGM" for music and "SE" for sounds.
using System.Collections.Generic;
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    // The first instance that woke and still lives, else one found in the scenes.
    public static T Instance
    {
        get
        {
            if (instance == null) instance = FindObjectOfType<T>();
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null) instance = this as T;
    }
}

public class AudioObject
{
    float playedBefore, resumedAt, stopAt = float.MaxValue;
    bool stopped;

    internal AudioObject(string audioID, string category, bool loop)
    {
        this.audioID = audioID;
        this.category = category;
        this.loop = loop;
        clipLength = AudioController.ClipLength;
        resumedAt = Time.time;
    }

    public string audioID { get; }
    public string category { get; }
    public bool loop { get; }
    public float clipLength { get; }
    public float volume { get; set; }
    public bool IsPaused { get; private set; }

    // Seconds played, pauses left out.
    public float playTime => IsPaused ? playedBefore : playedBefore + Time.time - resumedAt;

    public bool IsPlaying => !stopped && !IsPaused && Time.time < stopAt && (loop || playTime < clipLength);

    internal bool IsGone => stopped || (!IsPaused && !IsPlaying);

    internal void Pause()
    {
        if (IsPaused) return;
        playedBefore = playTime;
        IsPaused = true;
    }

    internal void Unpause()
    {
        if (!IsPaused) return;
        resumedAt = Time.time;
        IsPaused = false;
    }

    // A fade-out keeps it playing until the fade ends.
    internal void Stop(float fadeOut)
    {
        if (fadeOut > 0f && !IsPaused) stopAt = Mathf.Min(stopAt, Time.time + fadeOut);
        else stopped = true;
    }
}

public class AudioController : SingletonMonoBehaviour<AudioController>
{
    public static float ClipLength = 1f;

    // Every id played, sounds and music, in order (for the host and tests).
    public static readonly List<string> Played = new List<string>();

    static readonly Dictionary<string, float> categoryVolumes = new Dictionary<string, float>();
    static readonly List<AudioObject> playing = new List<AudioObject>();
    static float globalVolume = 1f;
    static AudioObject music;

    // For the host: forget what played and volumes.
    public static void Clear()
    {
        Played.Clear();
        categoryVolumes.Clear();
        playing.Clear();
        globalVolume = 1f;
        music = null;
    }

    public static float GetGlobalVolume() => globalVolume;

    public static float GetCategoryVolume(string category) => categoryVolumes.TryGetValue(category, out float v) ? v : 1f;

    static List<AudioObject> Live()
    {
        playing.RemoveAll(o => o.IsGone);
        return playing;
    }

    static AudioObject Begin(string audioID, bool loop)
    {
        string category = loop ? "BGM" : "SE";
        var audio = new AudioObject(audioID, category, loop);
        audio.volume = globalVolume * GetCategoryVolume(category);
        Live().Add(audio);
        Played.Add(audioID);
        return audio;
    }

    public static AudioObject Play(string audioID) => Begin(audioID, false);

    // The music playing before stops at once.
    public static AudioObject PlayMusic(string audioID)
    {
        music?.Stop(0f);
        return music = Begin(audioID, true);
    }

    public static AudioObject GetCurrentMusic() => music != null && !music.IsGone ? music : null;

    public static bool StopMusic(float fadeOut)
    {
        var current = GetCurrentMusic();
        current?.Stop(fadeOut);
        return current != null;
    }

    public static bool Stop(string audioID) => Stop(audioID, 0f);

    public static bool Stop(string audioID, float fadeOut)
    {
        var found = Live().FindAll(o => o.audioID == audioID);
        foreach (var o in found) o.Stop(fadeOut);
        return found.Count > 0;
    }

    public static bool IsPlaying(string audioID) => Live().Exists(o => o.audioID == audioID && o.IsPlaying);

    // Pauses and unpauses take effect at once, whatever the fade.
    public static bool PauseMusic() => PauseMusic(0f);

    public static bool PauseMusic(float fadeOut)
    {
        var current = GetCurrentMusic();
        current?.Pause();
        return current != null;
    }

    public static bool UnpauseMusic() => UnpauseMusic(0f);

    public static bool UnpauseMusic(float fadeIn)
    {
        var current = GetCurrentMusic();
        current?.Unpause();
        return current != null;
    }

    public static void PauseAll() => Live().ForEach(o => o.Pause());

    public static void UnpauseAll() => Live().ForEach(o => o.Unpause());

    // The volumes of what plays follow at once.
    public static void SetGlobalVolume(float volume)
    {
        globalVolume = volume;
        Live().ForEach(o => o.volume = globalVolume * GetCategoryVolume(o.category));
    }

    public static void SetCategoryVolume(string category, float volume)
    {
        categoryVolumes[category] = volume;
        Live().FindAll(o => o.category == category).ForEach(o => o.volume = globalVolume * volume);
    }
}
