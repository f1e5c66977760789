/// <summary>
/// Sits on a melee hitbox and sends TouchedEnemyObject to its listener when its trigger touches an
/// object whose Damageable is on another team than the listener's; nothing while listener is null.
/// </summary>
[System.Serializable]
public class EnemyDetector : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject listener;

    public virtual void OnTriggerEnter(UnityEngine.Collider aCollider)
    {
        if (!listener)
            return;
        var theDamageable = (Damageable) aCollider.GetComponent(typeof(Damageable));
        var theListenerDamageable = (Damageable) listener.GetComponent(typeof(Damageable));
        if (theDamageable && theDamageable.team != theListenerDamageable.team)
            listener.SendMessage("TouchedEnemyObject", aCollider.gameObject);
    }
}
