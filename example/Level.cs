// The host's part: builds the one level from the game's classes and plays it on input lines.
using System;
using System.Linq;
using UnityEngine;

public static class Level
{
    static T Add<T>(GameObject g) where T : Component, new() => g.AddComponent<T>();

    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var g = new GameObject(name);
        // The child is placed at the parent's position plus the offset, with no rotation applied;
        // for example, the mullet at (0, 1.8, 0) under a model at the origin lands at (0, 1.8, 0).
        // The parent is set only after the position.
        g.transform.position = (parent ? parent.position : Vector3.zero) + position;
        g.transform.parent = parent;
        return g;
    }

    /// <summary>
    /// The center defaults to zero. Enemy passes (0, 1, 0) with a height of 2, so its box spans y =
    /// 0 to 2 above the enemy's pivot.
    /// </summary>
    static BoxCollider Box(GameObject g, Vector3 size, bool trigger, Vector3 center = default)
    {
        var box = Add<BoxCollider>(g);
        box.size = size;
        box.isTrigger = trigger;
        box.center = center;
        return box;
    }

    static Renderer Show(GameObject g, Material material)
    {
        var renderer = Add<Renderer>(g);
        renderer.material = material;
        return renderer;
    }

    /// <summary>
    /// Three materials are named with the suffixes 0 to 2. Enemy recolours indices 1 and 2 and
    /// leaves index 0 as created.
    /// </summary>
    static Material[] Materials(string name) => new[] { new Material(name + "0"), new Material(name + "1"), new Material(name + "2") };

    /// <summary>
    /// Sets the lifetime and shrink flag that SelfDestructor reads.
    /// </summary>
    static SelfDestructor Expire(GameObject g, float seconds, bool shrink)
    {
        var destructor = Add<SelfDestructor>(g);
        destructor.lifeSeconds = seconds;
        destructor.shouldShrink = shrink;
        return destructor;
    }

    /// <summary>A burst of gibs pushed apart, shrinking away, tinted by MaterialsColorChanger.</summary>
    static GameObject Effect(string name)
    {
        var effect = Make(name, Vector3.zero);
        Expire(effect, 1, true);
        var forces = Add<RandomForceGiver>(effect);
        var colors = Add<MaterialsColorChanger>(effect);
        // The three gibs are children of the effect, so MakePrefab below, which recurses over
        // children, also takes them out of the scene.
        var gibs = Enumerable.Range(0, 3).Select(i => Make(name + " gib", Vector3.zero, effect.transform)).ToArray();
        // Each gib gets a Rigidbody for RandomForceGiver to push.
        forces.rigidbodies = gibs.Select(Add<Rigidbody>).ToArray();
        // Each gib gets its own new material named "gib" and its own Renderer, which
        // MaterialsColorChanger is given to tint.
        colors.changedRenderers = gibs.Select(g => Show(g, new Material("gib"))).ToArray();
        return Host.MakePrefab(effect);
    }

    /// <summary>
    /// The shot is left in the scene here. Launcher turns it into a prefab, while the enemy bullet
    /// in Build stays a live object.
    /// </summary>
    static Projectile Shot(string name, Team team, int damage)
    {
        var shot = Make(name, Vector3.zero);
        // With gravity off, the shot keeps the velocity it is given.
        Add<Rigidbody>(shot).useGravity = false;
        Box(shot, new Vector3(0.3f, 0.3f, 0.3f), true);
        var projectile = Add<Projectile>(shot);
        projectile.team = team;
        projectile.damage = damage;
        return projectile;
    }

    static GameObject Launcher(string name, float speed, float cooldown, bool autoFire, Projectile shot)
    {
        var weapon = Make(name, Vector3.zero);
        var launcher = Add<ProjectileLauncher>(weapon);
        // One "muzzle" child serves as both the shooting point and the effects point.
        launcher.shootingTransform = launcher.effectsTransform = Make("muzzle", Vector3.zero, weapon.transform).transform;
        launcher.shootingEffects = Host.MakePrefab(Expire(Make("muzzle flash", Vector3.zero), 0.1f, false).gameObject);
        launcher.projectilePrefab = shot;
        // These extra parts go only onto launcher shots, not onto the enemy bullet, which
        // therefore has no lifetime.
        Add<RigidBodyMaxSpeed>(shot.gameObject);
        Expire(shot.gameObject, 2, false);
        // After this the shot acts only through the copies the launcher makes.
        Host.MakePrefab(shot.gameObject);
        launcher.projectileSpeed = speed;
        launcher.timeBetweenShots = cooldown;
        launcher.autoFire = autoFire;
        launcher.firingAudioClip = new AudioClip(name, 0.3f);
        return Host.MakePrefab(weapon);
    }

    static GameObject Hitbox(string name, FightingStyle style)
    {
        var hitbox = Make(name, Vector3.zero);
        Box(hitbox, new Vector3(2.4f, 1.2f, 1.2f), true);
        // EnemyDetector does nothing while its listener is null, and none is set here, so a copy
        // of this hitbox reports touches only once its listener has been set.
        Add<EnemyDetector>(hitbox);
        var info = Add<MeleeAttackInfo>(hitbox);
        info.style = style;
        // Each hitbox builds its own hit-effect prefab.
        info.hitPrefab = Effect("hit");
        return Host.MakePrefab(hitbox);
    }

    static GameObject Super(string name)
    {
        var super = Make(name, Vector3.zero);
        Add<Nuker>(super);
        Expire(super, 1, false);
        return Host.MakePrefab(super);
    }

    static GameObject Enemy(string name, FightingStyle style, Vector3 position)
    {
        var enemy = Make(name, position);
        // Damageable.Start fills health from maxHealth. At 25 per pellet, two pellets take 50 → 25
        // → 0, and TakeDamage calls Die at 0 or below.
        var damageable = Add<Damageable>(enemy);
        damageable.team = Team.eMonster;
        damageable.maxHealth = 50;
        // Damageable.Die tints these gibs with the enemy's style colour.
        damageable.deathEffects = Effect("enemy gibs");
        Add<Rigidbody>(enemy).freezeRotation = true;
        // The terrain's top is at y = 0, so this box, spanning y = 0 to 2 from a pivot at y = 0,
        // rests on it.
        Box(enemy, new Vector3(1, 2, 1), false, new Vector3(0, 1, 0));
        Add<Knockable>(enemy);
        var colors = Add<StyleColorChanger>(enemy);
        colors.colorChangingObject = Make("body", Vector3.zero, enemy.transform);
        // The body is shown with no material; the colour changer is handed this object to
        // recolour.
        Show(colors.colorChangingObject, null);
        colors.styleColorMaterials = Materials("enemy");
        colors.styleColorMaterials[1].color = new Color(1, 0.8f, 0.1f, 1);
        colors.styleColorMaterials[2].color = new Color(0.3f, 0.6f, 1, 1);
        colors.defaultStyle = style;
        return enemy;
    }

    static AudioSource Sound(GameObject g, AudioClip clip = null)
    {
        var source = Add<AudioSource>(g);
        source.clip = clip;
        return source;
    }

    public static void Build()
    {
        // The terrain box is 90 × 2 × 10 centred at (15, −1, 0), so its top is at y = 0 and it
        // spans x = −30 to 60.
        Add<IsTerrain>(Make("terrain", new Vector3(15, -1, 0)));
        // Last() is taken as the terrain just made, since no object is made between these two
        // lines.
        Box(Host.objects.Last(), new Vector3(90, 2, 10), false);
        Add<Camera>(Make("camera", new Vector3(0, 3, -20)));

        var music = Make("music", Vector3.zero);
        var musicPlayer = Add<MusicPlayer>(music);
        musicPlayer.musicSource = Sound(music, new AudioClip("theme", 120));
        musicPlayer.musicSource.volume = 0.8f;
        musicPlayer.musicSource.Play();

        var announcer = Make("announcer", Vector3.zero);
        // The announcer gets an AudioSource with no clip; its clips come from the array below.
        Sound(announcer);
        var announcements = Add<OrderedSoundPlayer>(announcer);
        announcements.orderedSoundKey = "announcer";
        announcements.orderedSounds = new[] { new AudioClip("announce0", 1), new AudioClip("announce1", 1) };
        announcements.hushesMusic = true;

        var player = Make("player", Vector3.zero);
        Add<CharacterController>(player).center = new Vector3(0, 1, 0);
        Sound(player);
        var model = Make("model", Vector3.zero, player.transform);
        var feet = Make("feet", Vector3.zero, player.transform);
        // The feet trigger sits at the player's origin, so at y = 0 it overlaps the terrain top,
        // and GroundDetector counts that overlap.
        Box(feet, new Vector3(0.8f, 0.2f, 0.8f), true);
        // In Unity, trigger messages need a Rigidbody on one of the two colliders. The terrain has
        // none, so the feet carry a kinematic one that physics does not move.
        Add<Rigidbody>(feet).isKinematic = true;
        var grunts = Add<RandomSoundPlayer>(player);
        grunts.sounds = new[] { new AudioClip("grunt0", 0.3f), new AudioClip("grunt1", 0.3f) };
        grunts.playOnLoad = false;

        var movement = Add<PlayerMovementController>(player);
        movement.playerModel = model;
        // The GroundDetector sits on the feet, not on the player.
        movement.groundDetector = Add<GroundDetector>(feet);
        // The same grunt player is shared with PlayerActionController below.
        movement.randomGruntSounds = grunts;

        var actions = Add<PlayerActionController>(player);
        actions.shirtMaterials = Materials("shirt");
        actions.mulletMaterials = Materials("mullet");
        actions.shirtObject = Make("shirt", Vector3.zero, model.transform);
        actions.mulletObject = Make("mullet", new Vector3(0, 1.8f, 0), model.transform);
        // Shirt and mullet start on material 0 of their three.
        Show(actions.shirtObject, actions.shirtMaterials[0]);
        Show(actions.mulletObject, actions.mulletMaterials[0]);
        actions.shottyPrefab = Launcher("shotgun", 30, 0.5f, false, Shot("pellet", Team.ePlayer, 25));
        actions.laserPrefab = Launcher("laser", 40, 0.1f, true, Shot("beam", Team.ePlayer, 10));
        // The punch uses the shotgun style and the kick uses the laser style.
        actions.punchPrefab = Hitbox("punch", FightingStyle.eShotty);
        actions.kickPrefab = Hitbox("kick", FightingStyle.eLaser);
        actions.shottySuperPrefab = Super("shotgun super");
        actions.laserSuperPrefab = Super("laser super");
        actions.weaponHandTransform = Make("weapon hand", new Vector3(0, 1.2f, 0), model.transform).transform;
        actions.punchFistTransform = Make("fist", new Vector3(0, 1.2f, 0), model.transform).transform;
        actions.kickFootTransform = Make("foot", new Vector3(0, 0.3f, 0), model.transform).transform;
        actions.randomGruntSounds = grunts;

        var health = Add<PlayerHealthHandler>(player);
        health.hitEffects = Effect("blood");
        health.deathEffects = Effect("player gibs");
        health.ouchSounds = new[] { new AudioClip("ouch0", 0.5f), new AudioClip("ouch1", 0.5f), new AudioClip("ouch2", 0.5f) };
        // A kill that changes the player's style plays the next announcer clip through this
        // player.
        Add<PlayerGameLogic>(player).styleChangeSounds = announcements;
        Add<PlayerAnimation>(player).modelAnimation = Add<Animation>(model);
        // maxHealth stays at the constructor's 3, so three enemy bullets of damage 1 take it 3 →
        // 0, except for hits that land while the player is invincible.
        Add<Damageable>(player).team = Team.ePlayer;
        var text = Make("text", Vector3.zero);
        Add<TextMesh>(text);
        Show(text, new Material("text"));
        Expire(text, 1, true);
        // Text copies come from the 1-second shrinking prefab and are offset 2.5 up.
        var texts = Add<TextSpawner>(player);
        texts.textMeshObject = Host.MakePrefab(text);
        texts.yOffset = 2.5f;

        Enemy("grunt", FightingStyle.eNone, new Vector3(4, 0, 0));
        Enemy("shotgunner", FightingStyle.eShotty, new Vector3(8, 0, 0));
        Enemy("laserer", FightingStyle.eLaser, new Vector3(-18, 0, 0));
        // The player starts 14 units from this spawner, beyond its radius of 8.
        var spawner = Add<PlayerTriggeredSpawner>(Make("spawner", new Vector3(-14, 0, 0)));
        spawner.detectionRadius = 8;
        spawner.spawnEffects = Effect("spawn smoke");
        // Enemy builds at the origin in the scene, then MakePrefab takes it out so that only
        // spawned copies take part.
        spawner.spawnedObject = Host.MakePrefab(Enemy("spawned shotgunner", FightingStyle.eShotty, Vector3.zero));
        var bullet = Shot("enemy bullet", Team.eMonster, 1);
        bullet.transform.position = new Vector3(-12, 1, 0);
        // Starting 12 units left of the origin at 1.5 units per second, the bullet reaches x = 0
        // after 8 seconds.
        bullet.rigidbody.velocity = new Vector3(1.5f, 0, 0);
    }

    static T Find<T>() where T : Component => (T)UnityEngine.Object.FindObjectOfType(typeof(T));

    /// <summary>Plays one input line, "seconds [left|right|up|jump|melee|fire|super|esc|mouse=X,Y]...",
    /// and tells what happened.</summary>
    public static string Step(string line)
    {
        // words[0] is the number of seconds to run.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // If both are given, "right" wins over "left".
        Input.axes["Horizontal"] = words.Contains("right") ? 1 : words.Contains("left") ? -1 : 0;
        Input.axes["Vertical"] = words.Contains("up") ? 1 : 0;
        // For "mouse=320,200", Substring(6) gives "320,200", which is split into x and y.
        var mouse = words.FirstOrDefault(w => w.StartsWith("mouse="))?.Substring(6).Split(',');
        if (mouse != null)
            Input.mousePosition = new Vector3(float.Parse(mouse[0]), float.Parse(mouse[1]), 0);
        var buttons = new[] { ("jump", "Jump"), ("melee", "Melee"), ("fire", "Fire Gun"), ("super", "Super"), ("esc", "Escape") };
        // Hold counts a button as pressed only when it was not held on the previous line, so
        // "fire" on two lines in a row gives GetButtonDown on the first frame of the first line
        // only.
        Input.Hold(buttons.Where(b => words.Contains(b.Item1)).Select(b => b.Item2));
        // The lists are cleared so that only this step's texts and sounds are reported.
        TextMesh.shown.Clear();
        AudioSource.played.Clear();
        // For example, "0.5" runs 25 frames of 0.02 seconds.
        Host.Run(float.Parse(words[0]));
        var player = Find<PlayerGameLogic>();
        var style = Find<PlayerActionController>().FightStyle();
        var animation = Find<PlayerAnimation>();
        // The enemy count reads Host.objects, which excludes prefabs, so the spawner's template is
        // not counted.
        return $"t={Time.time:0.00} pos={player.transform.position} grounded={Find<PlayerMovementController>().IsGrounded()} " +
            $"health={Find<Damageable>().Health()} style={style} super={player.PercentForStyle(style)} combo={player.Combo()} " +
            $"enemies={Host.objects.Select(g => g.GetComponent(typeof(Damageable)) as Damageable).Count(d => d && d.team == Team.eMonster)} " +
            $"anim={animation.modelAnimation.playing} aim={(int)Math.Round(animation.LookDegreesAngle())} paused={GameManager.Singleton().IsPaused()} " +
            $"over={Find<PlayerHealthHandler>().IsDead()}\n  texts: {string.Join(", ", TextMesh.shown)}\n  sounds: {string.Join(", ", AudioSource.played)}";
    }

    public static void Main()
    {
        // Build is level 0, so PlayerGameLogic.OnDeath reloading the loaded level reruns Build
        // through Host.Load.
        Host.levels = new Action[] { Build };
        Host.Load(0);
        // Reads until end of input, skipping blank lines.
        for (string line; (line = Console.ReadLine()) != null;)
            if (line.Trim().Length > 0)
                Console.WriteLine("> " + line + "\n" + Step(line));
    }
}
