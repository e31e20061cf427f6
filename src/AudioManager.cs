using System;
using UnityEngine;

/// <summary>
/// One named sound: its clip and whether it loops.
/// </summary>
[Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    public bool loop;
    [NonSerialized]
    public AudioSource source;
}

/// <summary>
/// Plays the named sounds, each through its own AudioSource. It lives across scenes.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        foreach (Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.loop = s.loop;
        }
    }

    public void Play(string name)
    {
        Array.Find(sounds, s => s.name == name).source.Play();
    }

    public void Stop(string name)
    {
        Array.Find(sounds, s => s.name == name).source.Stop();
    }

    public void StopPermanently(string name)
    {
        Stop(name);
    }
}
