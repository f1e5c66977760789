/// <summary>
/// Sets one color on the material of every renderer in changedRenderers, in array order; an empty
/// array changes nothing.
/// </summary>
[System.Serializable]
public class MaterialsColorChanger : UnityEngine.MonoBehaviour
{
    public UnityEngine.Renderer[] changedRenderers;

    public virtual void ChangeColors(UnityEngine.Color aColor)
    {
        foreach (var theRenderer in changedRenderers)
            theRenderer.material.color = aColor;
    }
}
