using UnityEngine;

/// <summary>
/// Plays the game's sounds from Resources/Sounds: a looping sound is music (GameSave.Music), any
/// other a sound effect (GameSave.Sfx); a switched-off kind is not heard.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance;

    [SerializeField]
    private AudioSource musicSource;
    [SerializeField]
    private AudioSource sfxSource;

    void Awake()
    {
        Instance = this;
    }

    public void Play(string name, bool loop = false)
    {
        AudioClip clip = Resources.Load<AudioClip>("Sounds/" + name);
        if (clip == null)
        {
            Debug.LogWarning("SoundManager: no sound " + name);
            return;
        }
        if (loop)
        {
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.Play();
            FollowMusicSetting();
        }
        else
        {
            if (GameSave.Sfx != 1)
                return;
            sfxSource.PlayOneShot(clip);
        }
    }

    /// <summary>
    /// The looping music waits, paused, while music is off and resumes when it is back on.
    /// </summary>
    public void FollowMusicSetting()
    {
        if (GameSave.Music == 1)
            musicSource.UnPause();
        else
            musicSource.Pause();
        Debug.Log("SoundManager: music " + (musicSource.isPlaying ? "playing " + musicSource.clip.name : "silent"));
    }
}
