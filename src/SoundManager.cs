using UnityEngine;

/// <summary>
/// Plays the game's sounds from Resources/Sounds: a looping sound is music (GameSave.Music), any
/// other a sound effect (GameSave.Sfx); a switched-off kind is not played.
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
            if (GameSave.Music != 1)
                return;
            musicSource.clip = clip;
            musicSource.loop = true;
            musicSource.Play();
        }
        else
        {
            if (GameSave.Sfx != 1)
                return;
            sfxSource.PlayOneShot(clip);
        }
    }
}
