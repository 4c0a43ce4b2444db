/*
 * Forwards sound and music play and stop requests, with optional fade-out times, unchanged to the
 * static AudioController.
 */
using UnityEngine;

public class SoundPlay : MonoBehaviour
{
    public void Play(string audioid)
    {
		AudioController.Play(audioid);
    }

    public void Stop(string audioid)
    {
        AudioController.Stop(audioid);
    }

    public void Stop(string audioid, float fadeout)
    {
        AudioController.Stop(audioid, fadeout);
    }

    public void PlayMusic(string audioid)
    {
        AudioController.PlayMusic(audioid);
    }

    public void StopMusic(float fadeout)
    {
        AudioController.StopMusic(fadeout);
    }
}
