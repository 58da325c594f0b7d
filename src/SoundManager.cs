using UnityEngine;

/// <summary>
/// Plays the game's music (looped) and sound effects from Resources/Sound, unless muted. Lives on
/// the GameManager object.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager instance { get; private set; }

    private AudioSource _music;
    private AudioSource _effects;

    void Awake()
    {
        instance = this;
        _music = gameObject.AddComponent<AudioSource>();
        _music.loop = true;
        _effects = gameObject.AddComponent<AudioSource>();
    }

    public void PlayBGaudio(string name)
    {
        AudioClip clip = Load(name);
        if (clip != null)
        {
            _music.clip = clip;
            _music.Play();
        }
    }

    public void PlayAudioEffect(string name)
    {
        AudioClip clip = Load(name);
        if (clip != null)
        {
            _effects.PlayOneShot(clip);
        }
    }

    // No clip while muted.
    private AudioClip Load(string name)
    {
        if (GameManager.Instance.IsMute)
        {
            return null;
        }
        return Resources.Load("Sound/" + name, typeof(AudioClip)) as AudioClip;
    }
}
