/*
 * On start, pushes each listed rigidbody with a random force up to `force` in size and sets a
 * random spin. Each spin is a unit vector, so one radian per second about a random axis.
 */
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using System.Collections.Generic;

[System.SerializableAttribute]
public class RandomForceGiver : MonoBehaviour
{
	public Rigidbody[] rigidbodies;
	public float force = 50;
	public virtual void  Start()
	{	
		foreach (Rigidbody aRigidbody in rigidbodies)
		{
			aRigidbody.AddForce(Random.insideUnitSphere*force);
			aRigidbody.angularVelocity = Random.onUnitSphere;
		}
	}
}
