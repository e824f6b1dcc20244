using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays music, sound effects and the background music. It lives on its own object, made on first
/// use and kept across scenes; clips load from Resources under searchPath.
/// </summary>
public class AudioManager : MonoBehaviour
{
    static AudioManager m_instance;

    public static AudioManager Instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject("AudioManager");
                DontDestroyOnLoad(go);
                m_instance = go.AddComponent<AudioManager>();
            }
            return m_instance;
        }
    }

    /// <summary>
    /// Prefix of every clip path under Resources, such as "HUGS1005/".
    /// </summary>
    public string searchPath = string.Empty;

    private float m_BgMusicVolume = 1f;
    private AudioSource m_BgSource;
    private AudioSource m_EffectSource;
    // One source per music path, so StopMusicByPath finds what PlayMusic started.
    private Dictionary<string, AudioSource> m_Music = new Dictionary<string, AudioSource>();

    /// <summary>
    /// Volume of the background music; setting it also changes the music playing now.
    /// </summary>
    public float bgMusicVolume
    {
        get { return m_BgMusicVolume; }
        set
        {
            m_BgMusicVolume = value;
            m_BgSource.volume = value;
        }
    }

    void Awake()
    {
        m_BgSource = gameObject.AddComponent<AudioSource>();
        m_EffectSource = gameObject.AddComponent<AudioSource>();
    }

    /// <summary>
    /// Plays a clip that StopMusicByPath can stop. useBgVolume scales the volume by bgMusicVolume;
    /// restart plays the clip again from the start when this path is already playing, otherwise
    /// the playing one is left alone.
    /// </summary>
    public void PlayMusic(string path, float volume = 1f, bool loop = false, bool useBgVolume = false, bool restart = true)
    {
        AudioClip clip = Resources.Load<AudioClip>(searchPath + path);
        if (clip == null)
            return;

        AudioSource source;
        if (m_Music.TryGetValue(path, out source))
        {
            if (source.isPlaying && !restart)
                return;
        }
        else
        {
            source = gameObject.AddComponent<AudioSource>();
            m_Music[path] = source;
        }

        source.clip = clip;
        source.loop = loop;
        source.volume = useBgVolume ? volume * m_BgMusicVolume : volume;
        source.Play();
    }

    public void StopMusicByPath(string path)
    {
        AudioSource source;
        if (m_Music.TryGetValue(path, out source))
            source.Stop();
    }

    /// <summary>
    /// Plays an effect after delay seconds. A one-shot effect plays over the others; otherwise it
    /// replaces the effect the effect source is playing.
    /// </summary>
    public void PlaySoundEffect(string path, float volume = 1f, float delay = 0f, bool oneShot = true)
    {
        AudioClip clip = Resources.Load<AudioClip>(searchPath + path);
        if (clip == null)
            return;

        if (delay > 0)
            StartCoroutine(PlayEffectLater(clip, volume, delay, oneShot));
        else
            PlayEffect(clip, volume, oneShot);
    }

    IEnumerator PlayEffectLater(AudioClip clip, float volume, float delay, bool oneShot)
    {
        yield return new WaitForSeconds(delay);
        PlayEffect(clip, volume, oneShot);
    }

    void PlayEffect(AudioClip clip, float volume, bool oneShot)
    {
        if (oneShot)
        {
            m_EffectSource.PlayOneShot(clip, volume);
        }
        else
        {
            m_EffectSource.clip = clip;
            m_EffectSource.volume = volume;
            m_EffectSource.Play();
        }
    }

    /// <summary>
    /// Replaces the background music with clip, at bgMusicVolume.
    /// </summary>
    public void PlayBgMusic(AudioClip clip, bool loop = true)
    {
        m_BgSource.clip = clip;
        m_BgSource.loop = loop;
        m_BgSource.volume = m_BgMusicVolume;
        m_BgSource.Play();
    }

    public void StopBgMusic()
    {
        m_BgSource.Stop();
    }
}
