/*
 * Keeps one audio source playing at a time: ChangeAudio stops the current source before playing
 * the new one, and ignores a request for the source already current.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
    public AudioSource patrolAudioSource;
    public AudioSource chaseAudioSource;
    public AudioSource searchAudioSource;
    private AudioSource currentAudioSource;

    public void ChangeAudio(AudioSource newAudioSource) {
        if (newAudioSource == currentAudioSource){
            return;
        }

        if (currentAudioSource != null){
            currentAudioSource.Stop();
        }
        currentAudioSource = newAudioSource;
        currentAudioSource.Play();
    }
}
