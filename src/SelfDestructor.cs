/*
 * Destroys its object lifeSeconds after Start. When shouldShrink is set, it also scales the object
 * down during the final shrinkTime seconds.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[System.SerializableAttribute]
public class SelfDestructor : MonoBehaviour
{
	public float lifeSeconds = 1f;
	public float shrinkTime = 0.5f;
	public bool shouldShrink;
	float spawnTime;
	Vector3 originalScale;
	public virtual void  Start()
	{
		spawnTime = Time.time;
		originalScale = transform.localScale;
		// Clamping keeps the shrink window inside the lifetime, so shrinking never starts before
		// spawn.
		if (shrinkTime > lifeSeconds)
		{
			shrinkTime = lifeSeconds;
		}
		StartCoroutine(SelfDestruct());
	}
	
	public virtual void  Update()
	{
		if (shouldShrink)
		{
			float timer = Time.time - spawnTime;
			float unshrinkTime = lifeSeconds - shrinkTime;
			if (timer > unshrinkTime)
			{
				// Example: lifeSeconds 1 and shrinkTime 0.5; at 0.75 seconds the scaler is 1 -
				// 0.25 / 0.5 = 0.5.
				float scaler = 1 - ((timer - unshrinkTime) / shrinkTime);
				// The scale never reaches exactly zero before the object is destroyed.
				scaler = Mathf.Max(0.01f, scaler);
				transform.localScale = originalScale * scaler;
			}
		}
	}
	
	public virtual IEnumerator SelfDestruct()
	{
		yield return new WaitForSeconds(lifeSeconds);
		Destroy(this.gameObject);
	}
}
