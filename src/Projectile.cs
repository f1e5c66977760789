/*
 * A trigger projectile. On contact with a Damageable whose team differs, it deals damage at the
 * closest point on the collider's bounds and may destroy itself. It also starts a knockback away
 * from its own position if the target has a Knockable. Hitting anything marked IsTerrain destroys
 * it when dieOnGroundHit is set.
 */
using UnityEngine;
using UnityScript.Lang;

[System.SerializableAttribute]
public class Projectile : MonoBehaviour
{
	public Team team;
	public int damage = 0;
	public GameObject groundHitEffect;
	public bool dieOnEnemyHit = true;
	public bool dieOnGroundHit = true;
	public float knockback = 500;
	public float knockdownTime = 0.5f;
	Vector3 startPos;
	public virtual void  Start()
	{
		startPos = this.transform.position;
	}
	
	public virtual void  OnTriggerEnter(Collider aCollider)
	{

		Damageable damageable = (Damageable)aCollider.gameObject.GetComponent(typeof(Damageable));
		// Same-team or non-Damageable colliders take no damage, so projectiles pass through their
		// own side.
		if (damageable && damageable.team != team)
		{
			damageable.TakeDamage(damage, aCollider.ClosestPointOnBounds(this.transform.position));
			if (dieOnEnemyHit)
			{
				Destroy(this.gameObject);
			}
			// Destroy is deferred, so knockback still runs after dieOnEnemyHit has queued the
			// projectile's removal.
			if (knockback > 0)
			{
				Knockable knockable = (Knockable)aCollider.gameObject.GetComponent(typeof(Knockable));
				if (knockable)
				{
					knockable.StartCoroutine(knockable.KnockbackFromPos(this.transform.position, knockback, knockdownTime));
				}
			}
		}
		if (dieOnGroundHit && aCollider.gameObject.GetComponent(typeof(IsTerrain)))
		{
			Destroy(this.gameObject);
		}
	}
}
