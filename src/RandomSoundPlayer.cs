/*
 * Plays a random clip from `sounds` through the AudioSource on the same object. Start runs it once
 * by default when playOnLoad is set, and other scripts can call Play, as the movement controller
 * does for jump grunts.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class RandomSoundPlayer : MonoBehaviour
{
	public AudioClip[] sounds;
	public bool playOnLoad = true;
	AudioSource audioSource;
	public virtual void  Start()
	{
		audioSource = (AudioSource)GetComponent(typeof(AudioSource));
		if (!audioSource)
		{
			Debug.Log("missing audiosource in RandomSoundPlayer!");
		}
		if (playOnLoad)
		{
			Play();
		}
	}
	
	public virtual void  Play()
	{
		if (!audioSource)
		{
			Debug.Log("missing audiosource in RandomSoundPlayer!");
			return;
		}
		// Random.value times the count, truncated and kept below the count, as the value can be 1;
		// for example, 3 sounds and a value of 0.5 give index 1.
		int index = Mathf.Min((int)(Random.value*sounds.Length), sounds.Length - 1);
		audioSource.PlayOneShot(sounds[index]);
	}
}
