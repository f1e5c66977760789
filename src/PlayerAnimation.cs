/// <summary>
/// Picks the player model's animation each frame: an override set for a few seconds by an attack,
/// else jump, fall, run or idle from the flags that PlayerMovementController sets, cross-faded on
/// the model's Animation. It also keeps the aim angle, in degrees from +x.
/// </summary>
[System.Serializable]
public class PlayerAnimation : UnityEngine.MonoBehaviour
{
    public UnityEngine.Animation modelAnimation;
    public bool isFalling;
    public bool isRunning;
    public float fadeSecs;
    public float jumpSecs;
    private bool isJumping;
    private string overrideAnim;
    private float overrideFadeSecs;
    private float lookDegreesAngle;

    public PlayerAnimation()
    {
        fadeSecs = 0.1f;
        jumpSecs = 0.4f;
    }

    public virtual void Update()
    {
        var theAnim = "idle";
        var theFadeSecs = fadeSecs;
        if (overrideAnim != null)
        {
            theAnim = overrideAnim;
            theFadeSecs = overrideFadeSecs;
        }
        else if (isJumping)
            theAnim = "jump";
        else if (isFalling)
            theAnim = "fall";
        else if (isRunning)
            theAnim = "run";
        modelAnimation.CrossFade(theAnim, theFadeSecs);
    }

    public virtual System.Collections.IEnumerator PlayOverrideAnimForSecs(string aAnim, float aSecs, float aFadeSecs)
    {
        overrideAnim = aAnim;
        overrideFadeSecs = aFadeSecs;
        yield return new UnityEngine.WaitForSeconds(aSecs);
        // A later override that started meanwhile is left playing.
        if (overrideAnim == aAnim)
            overrideAnim = null;
    }

    public virtual void DidLand()
    {
        isFalling = false;
        isJumping = false;
    }

    public virtual System.Collections.IEnumerator DidJump()
    {
        isJumping = true;
        yield return new UnityEngine.WaitForSeconds(jumpSecs);
        isJumping = false;
    }

    public virtual void SetLookDegreesAngle(float aAngle)
    {
        lookDegreesAngle = aAngle;
    }

    public virtual float LookDegreesAngle()
    {
        return lookDegreesAngle;
    }
}
