/// <summary>
/// Wraps one music AudioSource. On Start it registers with GameManager and reapplies a mute saved
/// in PlayerPrefs, and it offers temporary hushing as well as persistent enabling and disabling.
/// </summary>
[System.Serializable]
public class MusicPlayer : UnityEngine.MonoBehaviour
{
    public UnityEngine.AudioSource musicSource;
    public string musicDisabledPrefsKey;
    private float originalVolume;

    public MusicPlayer()
    {
        musicDisabledPrefsKey = "musicDisabled";
    }

    public virtual void Start()
    {
        originalVolume = musicSource.volume;
        GameManager.Singleton().SetMusicPlayer(this);
        if (UnityEngine.PlayerPrefs.GetInt(musicDisabledPrefsKey) == 1)
            DisableMusic();
    }

    public virtual void HushMusic()
    {
        // Scales the current volume, so two calls without UnhushMusic leave 4% of it; UnhushMusic
        // returns to the level read in Start.
        musicSource.volume = musicSource.volume * 0.2f;
    }

    public virtual void UnhushMusic()
    {
        musicSource.volume = originalVolume;
    }

    public virtual void DisableMusic()
    {
        musicSource.Pause();
        UnityEngine.PlayerPrefs.SetInt(musicDisabledPrefsKey, 1);
    }

    public virtual void EnableMusic()
    {
        musicSource.Play();
        UnityEngine.PlayerPrefs.SetInt(musicDisabledPrefsKey, 0);
    }

    public virtual bool IsEnabled()
    {
        // Reports the playing state, so music paused by DisableMusic counts as disabled.
        return musicSource.isPlaying;
    }
}
