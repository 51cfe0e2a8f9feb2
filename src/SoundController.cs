/*
 * Plays named sound effects configured in the Inspector. Awake gives each configured clip its own
 * AudioSource on this GameObject. Every other method finds a clip by name and acts on its source,
 * doing nothing for an unknown name.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundClip
{
    /// <summary>
    /// Created in Awake, so any call made before Awake would find a null source.
    /// </summary>
    [HideInInspector]
    public AudioSource source;
    public string name;
    public AudioClip File;
    [Range(0f, 1f)]
    public float Volume;
}

public class SoundController : MonoBehaviour
{
    [SerializeField]
    private SoundClip[] soundClips;

    public void Awake()
    {
        foreach (SoundClip clip in soundClips)
        {
            clip.source = gameObject.AddComponent<AudioSource>();

            clip.source.playOnAwake = false;
            clip.source.clip = clip.File;
            clip.source.volume = clip.Volume;
        }
    }

    public void PlaySound(string name, float pitch = 1f)
    {
        // Array.Find returns the first match, so with duplicate names only the first entry is ever
        // used.
        SoundClip clip = Array.Find(soundClips, sound => sound.name == name);
        // A sound that is already playing is not restarted, so overlapping requests are dropped.
        if (clip != null && IsSoundPlaying(name) == false)
        {
            clip.source.pitch = pitch;
            clip.source.Play();
        }
    }

    public void PlaySoundDelayed(string name, float delay)
    {
        SoundClip clip = Array.Find(soundClips, sound => sound.name == name);
        if (clip != null)
        {
            clip.source.PlayDelayed(delay);
        }
    }

    public bool IsSoundPlaying(string name)
    {
        SoundClip clip = Array.Find(soundClips, sound => sound.name == name);
        if (clip != null)
        {
            return clip.source.isPlaying;
        }
        return false;
    }

    public void PlaySoundLooping(string name)
    {
        SoundClip clip = Array.Find(soundClips, sound => sound.name == name);
        if (clip != null)
        {
            clip.source.Play();
            // Looping stays on for this source afterwards, including for later PlaySound calls,
            // since nothing here turns it off.
            clip.source.loop = true;
        }
    }

    public void StopSound(string name)
    {
        SoundClip clip = Array.Find(soundClips, sound => sound.name == name);
        if (clip != null)
        {
            clip.source.Stop();
        }
    }
}
