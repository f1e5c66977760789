/// <summary>
/// The player's score side: a super meter per fighting style, filled by each enemy death in the
/// style the player holds after it, and a combo count that kills raise and damage lowers. A death
/// that changes the player's style plays the next announcer sound. OnDeath starts the level over
/// after restartDelay seconds.
/// </summary>
[System.Serializable]
public class PlayerGameLogic : UnityEngine.MonoBehaviour
{
    public float superPercentPerKill;
    public float restartDelay;
    public OrderedSoundPlayer styleChangeSounds;
    /// <summary>
    /// Indexed by the FightingStyle value.
    /// </summary>
    private float[] superPercents;
    private int combo;
    private PlayerActionController actionController;

    public PlayerGameLogic()
    {
        superPercentPerKill = 25;
        restartDelay = 3;
        superPercents = new float[3];
    }

    public virtual void Start()
    {
        actionController = (PlayerActionController) GetComponent(typeof(PlayerActionController));
    }

    public virtual float PercentForStyle(FightingStyle aStyle)
    {
        return superPercents[(int) aStyle];
    }

    public virtual void SpentSuperForStyle(FightingStyle aStyle)
    {
        superPercents[(int) aStyle] = 0;
    }

    public virtual System.Collections.IEnumerator StyleColorChangerDied(FightingStyle aStyle)
    {
        var theStyleChanged = actionController.StyleColorChangerDied(aStyle);
        combo = combo + 1;
        var theIndex = (int) actionController.FightStyle();
        superPercents[theIndex] = superPercents[theIndex] + superPercentPerKill;
        if (theStyleChanged && styleChangeSounds)
            yield return StartCoroutine_Auto(styleChangeSounds.PlayNextSound());
    }

    /// <summary>
    /// Sent by PlayerHealthHandler.HitFromPos: "OW, combo - 1".
    /// </summary>
    public virtual void PlayerDamaged()
    {
        if (combo > 0)
            combo = combo - 1;
    }

    public virtual int Combo()
    {
        return combo;
    }

    public virtual System.Collections.IEnumerator OnDeath()
    {
        yield return new UnityEngine.WaitForSeconds(restartDelay);
        UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
    }
}
