/// <summary>
/// Plays its clips one per call in a fixed rotation and can lower the music for the length of a
/// clip. It keeps the next index in PlayerPrefs under orderedSoundKey, so the order continues
/// across sessions.
/// </summary>
[System.Serializable]
public class OrderedSoundPlayer : UnityEngine.MonoBehaviour
{
    public string orderedSoundKey;
    public UnityEngine.AudioClip[] orderedSounds;
    public bool hushesMusic;
    private UnityEngine.AudioSource audioSource;

    public virtual void Start()
    {
        audioSource = (UnityEngine.AudioSource) GetComponent(typeof(UnityEngine.AudioSource));
    }

    public virtual System.Collections.IEnumerator PlayNextSound()
    {
        if (orderedSounds.Length == 0)
        {
            UnityEngine.Debug.Log("OrderedSoundPlayer with no sounds! Returning.");
            yield break;
        }
        // A key that was never saved reads as 0, so the first call plays the first clip.
        var theNextIndex = UnityEngine.PlayerPrefs.GetInt(orderedSoundKey);
        // An index past the end restarts at 0: with 3 clips, a stored 2 plays clip 2 and saves 3,
        // so the next call plays clip 0.
        if (theNextIndex < 0 || theNextIndex >= orderedSounds.Length)
            theNextIndex = 0;
        UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("Next sound playing! next index: ", theNextIndex));
        var thePlayedClip = orderedSounds[theNextIndex];
        audioSource.PlayOneShot(thePlayedClip);
        UnityEngine.PlayerPrefs.SetInt(orderedSoundKey, theNextIndex + 1);
        if (hushesMusic)
        {
            GameManager.Singleton().MusicPlayer().HushMusic();
            // Music stays hushed until this clip's length has passed.
            yield return new UnityEngine.WaitForSeconds(thePlayedClip.length);
            GameManager.Singleton().MusicPlayer().UnhushMusic();
        }
    }
}
