/*
 * Spawns Projectile prefabs aimed at a world position, limited to one shot per timeBetweenShots
 * seconds. Each shot flies from shootingTransform toward the target at projectileSpeed. Shooting
 * effects are optional and are attached to effectsTransform; the firing sound is optional too.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class ProjectileLauncher : MonoBehaviour
{
	public Transform shootingTransform;
	public Transform effectsTransform;
	public GameObject shootingEffects;
	public Projectile projectilePrefab;
	public float projectileSpeed = 5f;
	public float timeBetweenShots = 0.5f;
	public bool autoFire;
	public AudioClip firingAudioClip;
	public AudioSource firingAudioSource;
	/// <summary>
	/// Starting far in the past lets the first call to ShootAtPos fire at once.
	/// </summary>
	float lastShootTime = - 1000;
	public virtual void  Start()
	{
	}
	
	public virtual  bool CanShoot()
	{
		// Example: timeBetweenShots 0.5, last shot at 2.0; at 2.3 the gap of 0.3 is within the
		// cooldown, so this returns false, and from just after 2.5 it returns true.
		return Time.time - lastShootTime > timeBetweenShots;
	}

	public virtual void  ShootAtPos(Vector3 aPos)
	{
		if (CanShoot())
		{
			lastShootTime = Time.time;
			Projectile projectile = (Projectile)Instantiate(projectilePrefab, shootingTransform.position, shootingTransform.rotation);
			// Only the direction comes from the target; speed is always projectileSpeed, however
			// far away aPos is.
			projectile.rigidbody.velocity = (aPos - shootingTransform.position).normalized*projectileSpeed;
			GameObject shootingEffect;
			if (shootingEffects)
			{
				shootingEffect = (GameObject)Instantiate(shootingEffects, effectsTransform.position, effectsTransform.rotation);
				// Parenting makes the muzzle effect follow the launcher as it moves.
				shootingEffect.transform.parent = effectsTransform;
			}
			if (firingAudioSource != null)
			{
				firingAudioSource.PlayOneShot(firingAudioClip);
			}
		}
	}
}
