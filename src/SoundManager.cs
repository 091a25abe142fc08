using UnityEngine;

/// <summary>
/// Plays the looping music on one source and the one-shot sounds on another; kept over level
/// loads. The mute flags are stored in PlayerPrefs.
/// </summary>
public class SoundManager : MonoBehaviour {
    const string MUTE_MUSIC = "mute_music";
    const string MUTE_SOUND = "mute_sound";

    static SoundManager instance;
    AudioSource musicSource;
    AudioSource sfxSource;

    public static SoundManager Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<SoundManager>();
                if (instance == null) {
                    instance = new GameObject("SoundManager").AddComponent<SoundManager>();
                }
            }
            return instance;
        }
    }

    void Awake() {
        DontDestroyOnLoad(gameObject);
        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.loop = true;
        musicSource.mute = IsMusicMute;
        sfxSource = gameObject.AddComponent<AudioSource>();
    }

    public static bool IsMusicMute {
        get {
            return PlayerPrefs.GetInt(MUTE_MUSIC, 0) == 1;
        }
    }

    public static bool IsSoundMute {
        get {
            return PlayerPrefs.GetInt(MUTE_SOUND, 0) == 1;
        }
    }

    /// <summary>
    /// Music keeps playing muted, so unmuting brings it back where it is.
    /// </summary>
    public static void ToggleMusic() {
        PlayerPrefs.SetInt(MUTE_MUSIC, IsMusicMute ? 0 : 1);
        SoundManager manager = FindObjectOfType<SoundManager>();
        if (manager != null) {
            manager.musicSource.mute = IsMusicMute;
        }
    }

    public static void ToggleSound() {
        PlayerPrefs.SetInt(MUTE_SOUND, IsSoundMute ? 0 : 1);
    }

    /// <summary>
    /// Loops the clip of that name from its start.
    /// </summary>
    public void playMusic(string name, float volume = 1f) {
        musicSource.clip = Resources.Load<AudioClip>(name);
        musicSource.volume = volume;
        musicSource.mute = IsMusicMute;
        musicSource.Play();
    }

    /// <summary>
    /// Plays the clip of that name once, unless sound is muted.
    /// </summary>
    public void playSfx(string name) {
        if (IsSoundMute) {
            return;
        }
        sfxSource.PlayOneShot(Resources.Load<AudioClip>(name));
    }
}
