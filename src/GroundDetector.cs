/// <summary>
/// Sits on a trigger at the player's feet; onGround is true while it overlaps any collider of an
/// object marked IsTerrain.
/// </summary>
[System.Serializable]
public class GroundDetector : UnityEngine.MonoBehaviour
{
    public bool onGround;
    private int terrainCount;

    public virtual void OnTriggerEnter(UnityEngine.Collider aCollider)
    {
        if (aCollider.GetComponent(typeof(IsTerrain)))
            terrainCount = terrainCount + 1;
        onGround = terrainCount > 0;
    }

    public virtual void OnTriggerExit(UnityEngine.Collider aCollider)
    {
        if (aCollider.GetComponent(typeof(IsTerrain)))
            terrainCount = terrainCount - 1;
        onGround = terrainCount > 0;
    }
}
