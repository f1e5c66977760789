/// <summary>
/// Empty marker component; it adds no data or behavior.
/// </summary>
[System.Serializable]
public class IsTerrain : UnityEngine.MonoBehaviour
{
}
