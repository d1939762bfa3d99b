/*
 * Stores the music and sound switches in PlayerPrefs under KEY_MUSIC and KEY_SOUND, each on by
 * default, and applies them to the audio sources at Start. The Set methods write the pref first
 * and then change the sources, so the UI and Start share the same path.
 */
using UnityEngine;

/// <summary>
/// 音乐和音效开关，保存在 PlayerPrefs 中并应用到音源上。
/// </summary>
public class AudioController : MonoBehaviour
{
    public static AudioController Instance;

    [Header("Music")]
    public AudioSource musicAudio;
    [Space(10)]
    [Header("Sound")]
    public AudioSource[] soundAudios;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        SetMusicState(IsMusicPlay());
        SetSoundState(IsSoundPlay());
    }

    public bool IsMusicPlay()
    {
        return PlayerPrefs.GetInt("KEY_MUSIC", 1) == 1;
    }

    public bool IsSoundPlay()
    {
        return PlayerPrefs.GetInt("KEY_SOUND", 1) == 1;
    }

    public void SetMusicState(bool isPlay)
    {
        PlayerPrefs.SetInt("KEY_MUSIC", isPlay ? 1 : 0);
        musicAudio.mute = !isPlay;
        // Turning music off only mutes it, so turning it back on calls Play only if the source has
        // stopped.
        if (isPlay && !musicAudio.isPlaying)
        {
            musicAudio.Play();
        }
    }

    public void SetSoundState(bool isPlay)
    {
        PlayerPrefs.SetInt("KEY_SOUND", isPlay ? 1 : 0);
        for (int i = 0; i < soundAudios.Length; i++)
        {
            soundAudios[i].mute = !isPlay;
        }
    }
}
