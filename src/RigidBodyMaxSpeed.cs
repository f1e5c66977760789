/*
 * Each physics step, scales the rigidbody's velocity down to maxSpeed when it is faster, keeping
 * its direction; for example, 60 becomes 50.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class RigidBodyMaxSpeed : MonoBehaviour
{
	public int maxSpeed = 50;
	public virtual void  FixedUpdate()
	{
		Vector3 velocity = this.rigidbody.velocity;
		if (velocity.magnitude > maxSpeed)
		{
			velocity = velocity.normalized*maxSpeed;
			this.rigidbody.velocity = velocity;
		}
	}
}
