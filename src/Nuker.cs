/// <summary>
/// After nukeDelay seconds, deals 5000 damage to every Damageable not on the player team whose
/// collider lies within nukeRadius of this object; this runs once, started from Start.
/// </summary>
[System.Serializable]
public class Nuker : UnityEngine.MonoBehaviour
{
    public float nukeRadius;
    public float nukeDelay;

    public Nuker()
    {
        nukeRadius = 35;
        nukeDelay = 0.5f;
    }

    public virtual void Start()
    {
        StartCoroutine_Auto(Nuke());
    }

    public virtual System.Collections.IEnumerator Nuke()
    {
        yield return new UnityEngine.WaitForSeconds(nukeDelay);
        var theColliders = UnityEngine.Physics.OverlapSphere(transform.position, nukeRadius);

        // An object with several colliders inside the sphere is damaged once per collider.
        foreach (var theCollider in theColliders)
        {
            var theDamageable = (Damageable) theCollider.GetComponent(typeof(Damageable));
            if (theDamageable && theDamageable.team != Team.ePlayer)
                theDamageable.TakeDamage(5000, theCollider.ClosestPointOnBounds(transform.position));
        }
    }
}
