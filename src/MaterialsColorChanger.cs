/// <summary>
/// Sets one color on the material of every renderer in changedRenderers, in array order; an empty
/// array changes nothing.
/// </summary>
[System.Serializable]
public class MaterialsColorChanger : UnityEngine.MonoBehaviour
{
    public UnityEngine.Renderer[] changedRenderers;

    public MaterialsColorChanger()
    {
    }

    public virtual void ChangeColors(UnityEngine.Color aColor)
    {
        var theIndex = 0;
        var theRenderers = this.changedRenderers;

        for (var theCount = theRenderers.Length; theIndex < theCount; theIndex++)
            theRenderers[theIndex].material.color = aColor;
    }
}
