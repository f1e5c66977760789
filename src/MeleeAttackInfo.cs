/// <summary>
/// Holds the damage, knockback force, knockdown seconds and style of one melee hitbox, read when it
/// touches an enemy, and can spawn a hit effect at the hitbox's position.
/// </summary>
[System.Serializable]
public class MeleeAttackInfo : UnityEngine.MonoBehaviour
{
    public float damage;
    public float knockback;
    public float knockdownTime;
    public FightingStyle style;
    public UnityEngine.GameObject hitPrefab;

    public MeleeAttackInfo()
    {
        damage = 30;
        knockback = 400;
        knockdownTime = 1;
        style = FightingStyle.eNone;
    }

    public virtual void SpawnHitPrefab()
    {
        if (hitPrefab)
            UnityEngine.Object.Instantiate(hitPrefab, transform.position, transform.rotation);
    }
}
