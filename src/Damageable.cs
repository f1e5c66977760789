/// <summary>
/// Health of a player or enemy on one team. A hit on the player starts PlayerHealthHandler.HitFromPos,
/// even while invincible, before the damage lands, so HitFromPos reads the health the hit came at. When
/// health runs out, the player gets PlayerHealthHandler.Die; an enemy leaves death effects tinted with
/// its style colour, hands its style on through StyleColorChanger.OnDeath and is removed. Either dies
/// once. Start must run before the first hit, since it fills health.
/// </summary>
[System.Serializable]
public class Damageable : UnityEngine.MonoBehaviour
{
    public Team team;
    public int maxHealth;
    public UnityEngine.GameObject deathEffects;
    private int health;
    private bool isInvincible;
    private bool isDead;

    public Damageable()
    {
        team = Team.eNone;
        maxHealth = 3;
    }

    public virtual void Start()
    {
        health = maxHealth;
    }

    public virtual void TakeDamage(int aDamage, UnityEngine.Vector3 aPos)
    {
        if (isDead)
            return;
        // HitFromPos makes the player invincible at once, so the state before the hit is kept.
        var theWasInvincible = isInvincible;
        var theHealthHandler = (PlayerHealthHandler) GetComponent(typeof(PlayerHealthHandler));
        if (theHealthHandler)
            theHealthHandler.StartCoroutine_Auto(theHealthHandler.HitFromPos(aPos));
        if (theWasInvincible)
            return;
        health = health - aDamage;
        if (health <= 0)
            Die();
    }

    /// <summary>
    /// Lowers health but never below 1, so melee never kills.
    /// </summary>
    public virtual void TakeNonLethalDamage(int aDamage, UnityEngine.Vector3 aPos)
    {
        if (isDead || isInvincible)
            return;
        health = health - aDamage;
        if (health < 1)
            health = 1;
    }

    private void Die()
    {
        isDead = true;
        var theHealthHandler = (PlayerHealthHandler) GetComponent(typeof(PlayerHealthHandler));
        if (theHealthHandler)
        {
            theHealthHandler.Die();
            return;
        }
        var theColorChanger = (StyleColorChanger) GetComponent(typeof(StyleColorChanger));
        if (deathEffects)
        {
            var theEffects = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(deathEffects, transform.position, transform.rotation);
            // The effects show the colour of the style the enemy died in.
            var theEffectsColorChanger = (MaterialsColorChanger) theEffects.GetComponent(typeof(MaterialsColorChanger));
            if (theEffectsColorChanger && theColorChanger)
                theEffectsColorChanger.ChangeColors(theColorChanger.StyleColor());
        }
        if (theColorChanger)
            theColorChanger.OnDeath();
        UnityEngine.Object.Destroy(gameObject);
    }

    public virtual void RestoreHealth()
    {
        health = maxHealth;
    }

    public virtual void MakeInvincible()
    {
        isInvincible = true;
    }

    public virtual void MakeVincible()
    {
        isInvincible = false;
    }

    public virtual bool IsInvincible()
    {
        return isInvincible;
    }

    public virtual int Health()
    {
        return health;
    }
}
