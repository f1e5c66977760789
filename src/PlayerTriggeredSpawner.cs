/*
 * Waits for the player and replaces itself with a spawned object. Each physics step it searches a
 * sphere of detectionRadius for any collider carrying PlayerGameLogic. On the first match it
 * creates the effects and the object at its own position, then destroys itself, so the spawn
 * happens once.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[System.SerializableAttribute]
public class PlayerTriggeredSpawner : MonoBehaviour
{
	public float detectionRadius = 30;
	public GameObject spawnEffects;
	public GameObject spawnedObject;
	public virtual void  FixedUpdate()
	{
		Collider[] hitColliders = Physics.OverlapSphere(this.transform.position, detectionRadius);
		foreach (Collider hitCollider in hitColliders)
		{
			PlayerGameLogic playerGameLogic = (PlayerGameLogic)hitCollider.GetComponent(typeof(PlayerGameLogic));
			if (playerGameLogic)
			{
				Spawn();
				// do it only once
				break;
			}
		}
	}
	
	public virtual void  Spawn()
	{
		Instantiate(spawnEffects, this.transform.position, Quaternion.identity);
		Instantiate(spawnedObject, this.transform.position, Quaternion.identity);
		Destroy(this.gameObject);

	}
}
