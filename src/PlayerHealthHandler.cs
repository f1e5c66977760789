/*
 * Runs the player's reaction to being hit and to dying. When hit, it plays an ouch sound chosen by
 * remaining health, shows hit effects and red text, and sends the PlayerDamaged message. It then
 * holds the Damageable invincible for one second. Die sets the flag that PlayerMovementController
 * checks to stop all input, starts the OnDeath coroutine on PlayerGameLogic and hides the player
 * by scaling it to zero. Start must cache the sibling components before either runs.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[System.SerializableAttribute]
public class PlayerHealthHandler : MonoBehaviour
{
	public GameObject hitEffects;
	public GameObject deathEffects;
	public AudioClip[] ouchSounds;
	AudioSource audioSource;
	bool isDead;
	Damageable damageable;
	TextSpawner textSpawner;
	public virtual void  Start()
	{
		damageable = (Damageable)GetComponent(typeof(Damageable));
		textSpawner = (TextSpawner)GetComponent(typeof(TextSpawner));
		audioSource = (AudioSource)GetComponent(typeof(AudioSource));
	}
	
	public virtual void  Die()
	{
		isDead = true;
		textSpawner.DisplayText("GAME OVER");
		var effectsPos = this.transform.position;
		effectsPos.y += 1;
		Instantiate(deathEffects, effectsPos,Quaternion.identity);
		PlayerGameLogic gameLogic = (PlayerGameLogic)GetComponent(typeof(PlayerGameLogic));
		gameLogic.StartCoroutine(gameLogic.OnDeath());
		// Zero scale hides the model while the object stays alive, so the OnDeath coroutine
		// started on it keeps running.
		this.transform.localScale = Vector3.zero;
		
	}
	
	public virtual IEnumerator HitFromPos(Vector3 aPos)
	{
		// Only the sound depends on invincibility; the effects, text, message and the
		// invincibility window below run on every call.
		if (!damageable.IsInvincible())
		{
			AudioClip thePlayedClip = null;
			// Health 3 plays clip 0, 2 plays clip 1, 1 plays clip 2, and any other value falls
			// back to clip 0, so ouchSounds needs at least three entries.
			if (damageable.Health() == 3)
			{
				thePlayedClip = ouchSounds[0];
			}
			else
			{
				if (damageable.Health() == 2)
				{
					thePlayedClip = ouchSounds[1];
				}
				else
				{
					if (damageable.Health() == 1)
					{
						thePlayedClip = ouchSounds[2];
					}
					else
					{
						thePlayedClip = ouchSounds[0];
					}
				}
			}
			audioSource.PlayOneShot(thePlayedClip);
		}
		Instantiate(hitEffects, aPos, Quaternion.identity);
		textSpawner.DisplayText("OW, combo - 1",Color.red);
		SendMessage("PlayerDamaged");
		damageable.MakeInvincible();
		// The invincible window lasts one second of scaled game time.
		yield return new WaitForSeconds(1);
		damageable.MakeVincible();
	}
	
	public virtual bool IsDead()
	{
		return isDead;
	}
}
