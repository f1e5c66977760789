/// <summary>
/// Turns the player's input into attacks each frame while the player is alive. The melee button
/// starts a punch or kick dash depending on the fighting style, the fire button shoots the current
/// ProjectileLauncher, and a full super meter starts a super attack. Each dash spawns a hitbox on
/// the fist or foot whose EnemyDetector reports to this object, and TouchedEnemyObject applies that
/// hitbox's MeleeAttackInfo to the enemy. SetFightingStyle swaps the weapon and the shirt and
/// mullet materials together. Start must run before Update, since it caches the sibling components
/// and creates the first weapon.
/// </summary>
[System.Serializable]
public class PlayerActionController : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Both material arrays are indexed by IndexForFightingStyle, so each needs an entry for every
    /// style index.
    /// </summary>
    public UnityEngine.Material[] shirtMaterials;
    public UnityEngine.Material[] mulletMaterials;
    public UnityEngine.GameObject shirtObject;
    public UnityEngine.GameObject mulletObject;
    public UnityEngine.GameObject shottyPrefab;
    public UnityEngine.GameObject laserPrefab;
    public UnityEngine.GameObject punchPrefab;
    public UnityEngine.GameObject kickPrefab;
    public UnityEngine.GameObject shottySuperPrefab;
    public UnityEngine.GameObject laserSuperPrefab;
    public UnityEngine.Transform weaponHandTransform;
    public UnityEngine.Transform punchFistTransform;
    public UnityEngine.Transform kickFootTransform;
    public RandomSoundPlayer randomGruntSounds;
    /// <summary>
    /// True for the length of a dash; while set it blocks a new melee and any shooting.
    /// </summary>
    private bool isMeleeing;
    /// <summary>
    /// True from the start of a super until its style swap 0.5 s later; StyleColorChangerDied
    /// changes nothing during that time.
    /// </summary>
    private bool isFiringSuper;
    private FightingStyle fightingStyle;
    private UnityEngine.GameObject currentWeaponObject;
    /// <summary>
    /// The live melee hitbox, parented to the fist or foot; it is destroyed when its dash ends or
    /// when a new attack starts.
    /// </summary>
    private UnityEngine.GameObject currentMeleeAttackObject;
    private ProjectileLauncher currentWeapon;
    private PlayerMovementController playerMovement;
    private PlayerAnimation playerAnim;
    private PlayerGameLogic gameLogic;
    private PlayerHealthHandler healthHandler;
    private TextSpawner textSpawner;
    private UnityEngine.AudioSource audioSource;

    public PlayerActionController()
    {
        fightingStyle = FightingStyle.eNone;
    }

    public virtual void Start()
    {
        playerMovement = (PlayerMovementController) GetComponent(typeof(PlayerMovementController));
        playerAnim = (PlayerAnimation) GetComponent(typeof(PlayerAnimation));
        healthHandler = (PlayerHealthHandler) GetComponent(typeof(PlayerHealthHandler));
        textSpawner = (TextSpawner) GetComponent(typeof(TextSpawner));
        gameLogic = (PlayerGameLogic) GetComponent(typeof(PlayerGameLogic));
        audioSource = (UnityEngine.AudioSource) GetComponent(typeof(UnityEngine.AudioSource));
        // The player starts in eNone but holds the shotgun, which SetFightingStyle also uses for
        // eNone.
        currentWeaponObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(shottyPrefab, weaponHandTransform.position, weaponHandTransform.rotation);
        currentWeaponObject.transform.parent = weaponHandTransform;
        currentWeapon = (ProjectileLauncher) currentWeaponObject.GetComponent(typeof(ProjectileLauncher));
        // Shots play through the player's own AudioSource.
        currentWeapon.firingAudioSource = audioSource;
    }

    public virtual void Update()
    {
        // A dead player takes no input, though coroutines that are already running still finish.
        if (healthHandler.IsDead())
            return;
        HandleActionInput();
    }

    private void HandleActionInput()
    {
        if (!isMeleeing && UnityEngine.Input.GetButtonDown("Melee"))
        {
            // Laser style kicks; eNone and eShotty punch.
            if (fightingStyle == FightingStyle.eLaser)
                StartCoroutine_Auto(StartKickAttack());
            else
                StartCoroutine_Auto(StartPunchAttack());
        }

        // Shooting waits for CanShoot and is blocked during a dash; auto-fire weapons also fire
        // while the button is held, others only on the press.
        if (!isMeleeing && currentWeapon.CanShoot())
        {
            if (UnityEngine.Input.GetButtonDown("Fire Gun") || currentWeapon.autoFire && UnityEngine.Input.GetButton("Fire Gun"))
                currentWeapon.ShootAtPos(playerMovement.LookPos());
        }

        // Needs the meter of the current style at 100 or more, and this check runs even during a
        // dash. The meter is spent right after the coroutine starts, so the next super needs a
        // full meter again.
        if (gameLogic.PercentForStyle(fightingStyle) >= 100 && UnityEngine.Input.GetButtonDown("Super"))
        {
            StartCoroutine_Auto(StartSuperAttack(fightingStyle));
            gameLogic.SpentSuperForStyle(fightingStyle);
        }
    }

    private System.Collections.IEnumerator StartPunchAttack()
    {
        // A coroutine runs up to its first yield when started, so this flag is already set for the
        // fire check later in the same frame.
        isMeleeing = true;
        // Removes a hitbox left over from an earlier attack before a new one is made.
        if (currentMeleeAttackObject)
            UnityEngine.Object.Destroy(currentMeleeAttackObject);
        randomGruntSounds.Play();
        var theDashTime = 0.5f;
        playerAnim.StartCoroutine_Auto(playerAnim.PlayOverrideAnimForSecs("punchdash", theDashTime, 0.2f));
        currentMeleeAttackObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(punchPrefab, punchFistTransform.position, punchFistTransform.rotation);
        // Parenting makes the hitbox follow the fist; its detector then reports touches to this
        // GameObject's TouchedEnemyObject.
        currentMeleeAttackObject.transform.parent = punchFistTransform;
        ((EnemyDetector) currentMeleeAttackObject.GetComponent(typeof(EnemyDetector))).listener = gameObject;
        // The dash runs on the movement component for the same 0.5 s the hitbox lives; punches
        // pass 30 to DashInLookDir, kicks 15.
        playerMovement.StartCoroutine_Auto(playerMovement.DashInLookDir(theDashTime, 30));
        yield return new UnityEngine.WaitForSeconds(theDashTime);
        // The hitbox may already be gone, so it is checked before it is destroyed.
        if (currentMeleeAttackObject)
            UnityEngine.Object.Destroy(currentMeleeAttackObject);
        isMeleeing = false;
    }

    /// <summary>
    /// Follows the punch sequence, but with the kick animation, foot transform, kick prefab and a
    /// dash value of 15.
    /// </summary>
    private System.Collections.IEnumerator StartKickAttack()
    {
        isMeleeing = true;
        if (currentMeleeAttackObject)
            UnityEngine.Object.Destroy(currentMeleeAttackObject);
        randomGruntSounds.Play();
        var theDashTime = 0.5f;
        playerAnim.StartCoroutine_Auto(playerAnim.PlayOverrideAnimForSecs("kickflying", theDashTime, 0.2f));
        currentMeleeAttackObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(kickPrefab, kickFootTransform.position, kickFootTransform.rotation);
        currentMeleeAttackObject.transform.parent = kickFootTransform;
        ((EnemyDetector) currentMeleeAttackObject.GetComponent(typeof(EnemyDetector))).listener = gameObject;
        playerMovement.StartCoroutine_Auto(playerMovement.DashInLookDir(theDashTime, 15));
        yield return new UnityEngine.WaitForSeconds(theDashTime);
        if (currentMeleeAttackObject)
            UnityEngine.Object.Destroy(currentMeleeAttackObject);
        isMeleeing = false;
    }

    private System.Collections.IEnumerator StartSuperAttack(FightingStyle aStyle)
    {
        // Keeps StyleColorChangerDied from changing the style until the swap below.
        isFiringSuper = true;
        var theDamageable = (Damageable) GetComponent(typeof(Damageable));
        theDamageable.RestoreHealth();
        // Health is refilled and damage is blocked for 2 s in all: 0.5 s before the style swap
        // plus 1.5 s after it.
        theDamageable.MakeInvincible();
        textSpawner.DisplayText("health restored!");
        var superPos = transform.position;
        // The effect spawns 2 units above the player's position.
        superPos.y = superPos.y + 2;
        // The effect follows the style the super started with; eNone gets the shotgun effect.
        if (aStyle == FightingStyle.eLaser)
            UnityEngine.Object.Instantiate(laserSuperPrefab, superPos, UnityEngine.Quaternion.identity);
        else
            UnityEngine.Object.Instantiate(shottySuperPrefab, superPos, UnityEngine.Quaternion.identity);
        yield return new UnityEngine.WaitForSeconds(0.5f);
        // The swap reads the style at this moment: eShotty becomes eLaser, while eLaser or eNone
        // becomes eShotty.
        if (fightingStyle == FightingStyle.eShotty)
            SetFightingStyle(FightingStyle.eLaser);
        else
            SetFightingStyle(FightingStyle.eShotty);
        isFiringSuper = false;
        yield return new UnityEngine.WaitForSeconds(1.5f);
        theDamageable.MakeVincible();
    }

    public virtual void TouchedEnemyObject(UnityEngine.GameObject aEnemyObject)
    {
        // Touches are handled only while a hitbox exists, that is, during a dash. Afterwards the
        // hitbox detector's listener is cleared, even when the hitbox has no MeleeAttackInfo.
        if (currentMeleeAttackObject)
        {
            var theAttackInfo = (MeleeAttackInfo) currentMeleeAttackObject.GetComponent(typeof(MeleeAttackInfo));
            if (theAttackInfo)
            {
                theAttackInfo.SpawnHitPrefab();
                var theDamageable = (Damageable) aEnemyObject.GetComponent(typeof(Damageable));
                // Melee damage is non-lethal and cast to int, so a damage of 30.7 deals 30.
                if (theDamageable)
                    theDamageable.TakeNonLethalDamage((int) theAttackInfo.damage, currentMeleeAttackObject.transform.position);
                var theKnockable = (Knockable) aEnemyObject.GetComponent(typeof(Knockable));
                // The knockback runs as a coroutine on the enemy's own Knockable and pushes the
                // enemy away from the hitbox's position, not the player's.
                if (theKnockable)
                    theKnockable.StartCoroutine_Auto(theKnockable.KnockbackFromPos(currentMeleeAttackObject.transform.position, theAttackInfo.knockback, theAttackInfo.knockdownTime));
                // Lets the enemy react to the style of the hitbox that hit it.
                var theColorChanger = (StyleColorChanger) aEnemyObject.GetComponent(typeof(StyleColorChanger));
                if (theColorChanger)
                    theColorChanger.HitByStyle(theAttackInfo.style);
            }

            ((EnemyDetector) currentMeleeAttackObject.GetComponent(typeof(EnemyDetector))).listener = null;
        }
    }

    public virtual void SetFightingStyle(FightingStyle aStyle)
    {
        // The index is taken before anything changes; an unknown style gives 0 and logs a warning.
        var theIndex = IndexForFightingStyle(aStyle);
        // The old weapon is destroyed before the new one is made, so one replaces the other.
        UnityEngine.Object.Destroy(currentWeaponObject);
        // eNone holds the shotgun but shows no style text.
        if (aStyle == FightingStyle.eNone)
        {
            currentWeaponObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(shottyPrefab, weaponHandTransform.position, weaponHandTransform.rotation);
            currentWeaponObject.transform.parent = weaponHandTransform;
        }
        else if (aStyle == FightingStyle.eShotty)
        {
            currentWeaponObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(shottyPrefab, weaponHandTransform.position, weaponHandTransform.rotation);
            currentWeaponObject.transform.parent = weaponHandTransform;
            textSpawner.DisplayText("SHOT GUN DO", new UnityEngine.Color(1.0f, 0.77254903f, 0.14901961f, 1));
        }
        else if (aStyle == FightingStyle.eLaser)
        {
            currentWeaponObject = (UnityEngine.GameObject) UnityEngine.Object.Instantiate(laserPrefab, weaponHandTransform.position, weaponHandTransform.rotation);
            currentWeaponObject.transform.parent = weaponHandTransform;
            textSpawner.DisplayText("LASER FU", new UnityEngine.Color(0.3372549f, 0.5529412f, 1, 1));
        }
        else
            UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("WARNING: unhandled fighting style: ", aStyle));
        // As in Start, the new weapon fires through the player's AudioSource.
        currentWeapon = (ProjectileLauncher) currentWeaponObject.GetComponent(typeof(ProjectileLauncher));
        currentWeapon.firingAudioSource = audioSource;
        // Uses the index computed above, so the outfit matches the weapon.
        shirtObject.renderer.material = shirtMaterials[theIndex];
        mulletObject.renderer.material = mulletMaterials[theIndex];
        // The style is stored last, after the weapon and materials are in place.
        fightingStyle = aStyle;
    }

    /// <summary>
    /// Called with the style of an enemy that died; returns whether the player's style changed. In
    /// eLaser, an eNone death switches to eShotty and returns true; in eNone, an eShotty death sets
    /// eShotty and returns false, since eNone already holds the shotgun.
    /// </summary>
    public virtual bool StyleColorChangerDied(FightingStyle aStyle)
    {
        bool theResult;
        // During the first 0.5 s of a super nothing changes and false is returned.
        if (isFiringSuper)
            theResult = false;
        else
        {
            var theStyleChanged = true;
            // A death in the player's own style changes nothing.
            if (aStyle == fightingStyle)
                theStyleChanged = false;
            else if (aStyle == FightingStyle.eNone)
                if (fightingStyle == FightingStyle.eShotty)
                    SetFightingStyle(FightingStyle.eLaser);
                else
                {
                    if (fightingStyle == FightingStyle.eNone)
                        theStyleChanged = false;
                    SetFightingStyle(FightingStyle.eShotty);
                }
            else
            {
                // A death in any other style moves the player to that style; moving from eNone to
                // eShotty keeps the same shotgun and is reported as no change.
                if (aStyle == FightingStyle.eShotty && fightingStyle == FightingStyle.eNone)
                    theStyleChanged = false;
                SetFightingStyle(aStyle);
            }

            theResult = theStyleChanged;
        }

        return theResult;
    }

    public virtual FightingStyle FightStyle()
    {
        return fightingStyle;
    }

    /// <summary>
    /// True only from the start of a super until its style swap.
    /// </summary>
    public virtual bool IsFiringSuper()
    {
        return isFiringSuper;
    }

    /// <summary>
    /// Maps eNone, eShotty and eLaser to 0, 1 and 2 for the material arrays; any other value logs a
    /// warning and gives 0.
    /// </summary>
    private int IndexForFightingStyle(FightingStyle aStyle)
    {
        var theIndex = 0;
        if (aStyle == FightingStyle.eNone)
            theIndex = 0;
        else if (aStyle == FightingStyle.eShotty)
            theIndex = 1;
        else if (aStyle == FightingStyle.eLaser)
            theIndex = 2;
        else
            UnityEngine.Debug.Log(Boo.Lang.Runtime.RuntimeServices.op_Addition("WARNING: unhandled fighting style: ", aStyle));
        return theIndex;
    }
}
