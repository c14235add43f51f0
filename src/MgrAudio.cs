/*
 * Plays named sounds whose clips App.MgrResource loads from Resources/Audio. Play keeps one
 * lasting source per name, and MultPlay draws from a reusable pool of sources for overlapping
 * sounds. All sources sit on this component's object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sounds by name, clips from Resources "Audio/name". Play keeps one source per sound; MultPlay
/// plays a new overlapping source each call.
/// </summary>
public class MgrAudio : MonoBehaviour
{
    Dictionary<string, AudioSource> m_Sources = new Dictionary<string, AudioSource>();
    List<AudioSource> m_MultSources = new List<AudioSource>();

    public AudioSource Play(string name)
    {
        return Play(name, false, 1, 1);
    }

    public AudioSource Play(string name, bool loop)
    {
        return Play(name, loop, 1, 1);
    }

    public AudioSource Play(string name, bool loop, float volume, float pitch)
    {
        AudioSource source;
        if (!m_Sources.TryGetValue(name, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.clip = Clip(name);
            m_Sources[name] = source;
        }
        // A loop that is playing keeps going, so repeated calls do not restart it from zero.
        if (source.isPlaying && source.loop)
        {
            return source;
        }
        // Otherwise Play restarts the clip from the start: Play("bgm", true) followed by
        // Play("bgm") keeps bgm looping untouched, but two Play("tap") calls restart tap.
        source.loop = loop;
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
        return source;
    }

    public AudioSource MultPlay(string name)
    {
        return MultPlay(name, 1, 1);
    }

    public AudioSource MultPlay(string name, float volume, float pitch)
    {
        // The first idle pool source is reused; three calls overlapping in time need three
        // sources, and the pool never shrinks.
        AudioSource source = m_MultSources.Find(s => !s.isPlaying);
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            m_MultSources.Add(source);
        }
        source.clip = Clip(name);
        source.volume = volume;
        source.pitch = pitch;
        source.Play();
        return source;
    }

    /// <summary>
    /// Reaches only sources made by Play; MultPlay sounds play on until they end.
    /// </summary>
    public void Stop(string name)
    {
        AudioSource source;
        if (m_Sources.TryGetValue(name, out source))
        {
            source.Stop();
        }
    }

    public bool IsPlaying(string name)
    {
        AudioSource source;
        // Names never passed to Play read as not playing.
        return m_Sources.TryGetValue(name, out source) && source.isPlaying;
    }

    AudioClip Clip(string name)
    {
        return (AudioClip)App.MgrResource.Load(name, ResourceRoot.AudioRoot);
    }
}
