/*
 * Drives one game scene through xUnit facts. Each fact advances the scene with Step, whose string
 * gives a duration and then inputs such as right, left, jump, melee, fire, super, esc and
 * mouse=x,y, and reads back a status line, the texts shown and the sounds played. Facts also act
 * on components directly: dealing damage, changing style, starting the enemy-death coroutine or
 * reloading with Host.Load. They then check health, material names, object counts by name and the
 * recorded lists that the stubs keep.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Scene
{
    static Damageable Player => Find<Damageable>("player");
    static PlayerGameLogic Logic => Find<PlayerGameLogic>();
    static PlayerActionController Actions => Find<PlayerActionController>();
    static Damageable Grunt => Find<Damageable>("grunt");
    /// <summary>
    /// Counts every listed GameObject with exactly this name, so spawned copies are found only
    /// because they keep their prefab's name.
    /// </summary>
    static int Count(string name) => Host.objects.Count(g => g.name == name);
    /// <summary>
    /// Starts the logic's enemy-death coroutine directly, as if an enemy of that style had just
    /// died, without any fight.
    /// </summary>
    static void EnemyDied(FightingStyle style) => Logic.StartCoroutine(Logic.StyleColorChangerDied(style));

    [Fact]
    public void RunJumpAndLand()
    {
        Assert.Contains("pos=(2.5, 0.0, 0.0) grounded=True", Step("0.5 right"));
        Assert.Contains("anim=run", Step("0.02 right"));
        var jump = Step("0.2 jump");
        Assert.True(Player.transform.position.y > 1);
        Assert.Contains("grounded=False", jump);
        Assert.Contains("anim=jump", jump);
        Assert.Contains("grunt", jump);
        // The landing x of 2.6 is 2.5 plus the short run: 0.02 at 5 per unit of duration (2.5 /
        // 0.5) adds 0.1.
        Assert.Contains("pos=(2.6, 0.0, 0.0) grounded=True health=3 style=eNone super=0 combo=0 enemies=3 anim=idle", Step("1.5"));
    }

    [Fact]
    public void AimTurnsTheModelTowardTheMouse()
    {
        var model = Find<Transform>("model");
        // The camera stub's screen is 800 wide, so x 700 lies right of the centre at 400 and gives
        // aim 0; x 100 lies left and gives 180.
        Assert.Contains("aim=0 ", Step("0.5 mouse=700,250"));
        Assert.True((model.rotation * Vector3.forward).x > 0.6f);
        Assert.Contains("aim=180 ", Step("0.5 mouse=100,250"));
        Assert.True((model.rotation * Vector3.forward).x < -0.6f);
    }

    [Fact]
    public void EscapePausesAndUnpauses()
    {
        Assert.Contains("pos=(0.0, 0.0, 0.0) grounded=True health=3 style=eNone super=0 combo=0 enemies=3 anim=idle aim=0 paused=True", Step("0.1 esc"));
        // While paused, half a unit of running leaves x at 0; after unpausing, 0.2 of running
        // gives 1.0, the same 5-per-unit rate.
        Assert.Contains("pos=(0.0, 0.0, 0.0)", Step("0.5 right"));
        Assert.Contains("paused=False", Step("0.1 esc"));
        Assert.Contains("pos=(1.0, 0.0, 0.0)", Step("0.2 right"));
    }

    [Fact]
    public void PunchAndKickHurtKnockAndFlipTheEnemy()
    {
        Step("0.1");
        Assert.Contains("anim=punchdash", Step("0.4 melee"));
        Assert.Equal(1, Count("hit"));
        Assert.Equal(20, Grunt.Health());
        // The enemy body's material name moves from enemy1 to enemy2 as it takes more damage.
        Assert.Equal("enemy1", Find<Renderer>("body").material.name);
        Assert.True(Grunt.transform.position.x > 4.5f);
        Step("0.5");
        Actions.SetFightingStyle(FightingStyle.eLaser);
        Step("0.1");
        Assert.Contains("anim=kickflying", Step("0.5 melee"));
        Assert.Equal(1, Grunt.Health());
        Assert.Equal("enemy2", Find<Renderer>("body").material.name);
    }

    [Fact]
    public void ShotsWaitForTheCooldownAndHitOnlyTheOtherTeam()
    {
        Assert.Contains("sounds: shotgun", Step("0.1 fire"));
        Step("0.1");
        // The second shot comes only 0.2 after the first, inside the cooldown, so no shotgun sound
        // is recorded.
        Assert.DoesNotContain("shotgun", Step("0.1 fire"));
        Assert.Equal(25, Grunt.Health());
        Assert.Equal(3, Player.Health());
        Step("0.5");
        // Aims at x 400, y 0, the bottom centre of the screen; the single pellet is gone 0.2
        // later.
        Step("0.04 fire mouse=400,0");
        Assert.Equal(1, Count("pellet"));
        Step("0.2");
        Assert.Equal(0, Count("pellet"));
        Actions.SetFightingStyle(FightingStyle.eLaser);
        // Splitting on n occurrences gives n + 1 pieces, so this checks that half a unit of laser
        // fire records laser exactly five times.
        Assert.Equal(5, Step("0.5 fire").Split("laser").Length - 1);
    }

    [Fact]
    public void AnEnemyDeathChangesTheStyleWeaponAndOutfitAndFillsTheMeter()
    {
        Step("0.1");
        Step("0.6 melee");
        var death = Step("0.1 fire");
        // This death turns the style to eShotty, fills the meter to 25, raises the combo to 1 and
        // drops the enemy count from 3 to 2.
        Assert.Contains("style=eShotty super=25 combo=1 enemies=2", death);
        Assert.Contains("SHOT GUN DO", death);
        Assert.Equal("shirt1", Find<Renderer>("shirt").material.name);
        Assert.Equal("mullet1", Find<Renderer>("mullet").material.name);
        Assert.Equal(1, Count("shotgun"));
        Assert.Equal(0.8f, Find<Renderer>("enemy gibs gib").material.color.g);
        // A second death of another style swaps the weapon: the shotgun object goes and one laser
        // takes its place.
        EnemyDied(FightingStyle.eLaser);
        Step("0.1");
        Assert.Equal(FightingStyle.eLaser, Actions.FightStyle());
        Assert.Equal(1, Count("laser"));
        Assert.Equal(0, Count("shotgun"));
        Assert.Equal(25, Logic.PercentForStyle(FightingStyle.eLaser));
    }

    [Fact]
    public void SuperNeedsAFullMeterRestoresHealthAndNukesMonsters()
    {
        Step("0.1");
        Player.TakeDamage(1, Vector3.zero);
        for (var i = 0; i < 3; i++)
            EnemyDied(FightingStyle.eNone);
        Assert.Contains("health=2", Step("0.1 super"));
        Step("1");
        EnemyDied(FightingStyle.eNone);
        var super = Step("0.1 super");
        Assert.Contains("health=3 style=eNone super=0", super);
        Assert.Contains("health restored!", super);
        Assert.True(Player.IsInvincible());
        var nuke = Step("0.6");
        Assert.Contains("SHOT GUN DO", nuke);
        Assert.Contains("enemies=0", nuke);
        // Counting from the super step, invincibility still holds at 0.1 + 0.6 + 1.2 = 1.9 and has
        // ended by 2.1.
        Step("1.2");
        Assert.True(Player.IsInvincible());
        Step("0.2");
        Assert.False(Player.IsInvincible());
    }

    [Fact]
    public void APlayerHitSaysOuchLowersTheComboAndGivesASecondOfInvincibility()
    {
        Step("0.1");
        EnemyDied(FightingStyle.eNone);
        var hit = Step("2 left mouse=100,250");
        // Walking left for 2 runs into an enemy: health falls 3 to 2, the combo falls from 1 to 0
        // and one blood object appears.
        Assert.Contains("health=2 style=eNone super=25 combo=0", hit);
        Assert.Contains("texts: OW, combo - 1", hit);
        Assert.Contains("ouch0", hit);
        Assert.Equal(1, Count("blood"));
        // This hit lands within the second of invincibility and does nothing; after a further 1 of
        // time the next hit takes health to 1.
        Player.TakeDamage(1, Vector3.zero);
        Assert.Equal(2, Player.Health());
        Step("1");
        Player.TakeDamage(1, Vector3.zero);
        Assert.Equal(1, Player.Health());
        // The later hit plays ouch1, not the ouch0 heard on the first hit.
        Assert.Equal(new[] { "ouch1" }, AudioSource.played);
    }

    [Fact]
    public void PlayerDeathEndsInputThenStartsTheLevelOver()
    {
        var player = Player;
        Step("0.1");
        TextMesh.shown.Clear();
        // The second lethal hit adds no text, so the death text appears once.
        player.TakeDamage(3, Vector3.zero);
        player.TakeDamage(3, Vector3.zero);
        Assert.Equal(new[] { "OW, combo - 1", "GAME OVER" }, TextMesh.shown);
        // After death, running and firing change nothing: x stays 0 and no pellet is made.
        Assert.Contains("pos=(0.0, 0.0, 0.0) grounded=True health=0 style=eNone super=0 combo=0 enemies=3 anim=idle aim=0 paused=False over=True", Step("1 right fire"));
        Assert.Equal(0, Count("pellet"));
        Assert.Contains("health=0", Step("1.9"));
        // The level restarts between 2.9 and 3.1 after death (0.1 + 1 + 1.9, then + 0.2); the old
        // player then reads as false because it was destroyed.
        Assert.Contains("health=3 style=eNone super=0 combo=0 enemies=3 anim=idle aim=0 paused=False over=False", Step("0.2"));
        Assert.False(player);
    }

    [Fact]
    public void MusicHushesForAnAnnouncementAndStaysDisabledAcrossRuns()
    {
        var music = Find<AudioSource>("music");
        Step("0.1");
        EnemyDied(FightingStyle.eLaser);
        Assert.Contains("announce0", AudioSource.played);
        // While the announcement plays, the music is hushed to 0.16, a fifth of its normal 0.8.
        Assert.Equal(0.16f, music.volume, 3);
        Step("1.1");
        Assert.Equal(0.8f, music.volume);
        // The disabled setting must outlive Host.Load(0): the reloaded music object does not play.
        Find<MusicPlayer>().DisableMusic();
        Host.Load(0);
        Step("0.1");
        Assert.False(Find<AudioSource>("music").isPlaying);
    }

    [Fact]
    public void AnnouncementsContinueTheirRotationAcrossRuns()
    {
        // The announcer's position is kept across reloads, so the third run comes back to
        // announce0.
        foreach (var expected in new[] { "announce0", "announce1", "announce0" })
        {
            Step("0.1");
            AudioSource.played.Clear();
            EnemyDied(FightingStyle.eLaser);
            Assert.Contains(expected, AudioSource.played);
            Host.Load(0);
        }
    }

    [Fact]
    public void AnOrderedSoundPlayerWithNoSoundsLogsAndReturns()
    {
        Find<OrderedSoundPlayer>().orderedSounds = new AudioClip[0];
        Step("0.1");
        Debug.log.Clear();
        EnemyDied(FightingStyle.eLaser);
        Assert.Equal(new[] { "OrderedSoundPlayer with no sounds! Returning." }, Debug.log);
        // With no announcement clips, only the log line appears, and the style change still goes
        // through.
        Assert.Equal(FightingStyle.eLaser, Actions.FightStyle());
    }

    [Fact]
    public void ARandomSoundPlayerVariesItsClipsAndSkipsAMissingSource()
    {
        var grunts = Find<RandomSoundPlayer>("player");
        grunts.sounds = Enumerable.Range(0, 10).Select(n => new AudioClip("clip" + n, 1)).ToArray();
        // This object has no AudioSource, which is the missing-source case the log checks.
        var quiet = new GameObject("quiet").AddComponent<RandomSoundPlayer>();
        quiet.sounds = grunts.sounds;
        Debug.log.Clear();
        Step("0.1");
        Assert.Equal(new[] { "missing audiosource in RandomSoundPlayer!", "missing audiosource in RandomSoundPlayer!" }, Debug.log);
        AudioSource.played.Clear();
        for (var n = 0; n < 10; n++)
            grunts.Play();
        // Ten plays over ten clips must not all pick the same clip.
        Assert.True(AudioSource.played.Distinct().Count() > 1);
    }

    [Fact]
    public void TheSpawnerSpawnsOnceWhenThePlayerComesNear()
    {
        // After 1.1 of walking left the player is still out of range; 0.2 more spawns one enemy
        // and removes the spawner, and no further enemy follows.
        Assert.Contains("enemies=3", Step("1.1 left"));
        Assert.Contains("enemies=4", Step("0.2 left"));
        Assert.Equal(0, Count("spawner"));
        Assert.Contains("enemies=4", Step("1"));
    }

    [Fact]
    public void ASelfDestructorShrinksThenRemoves()
    {
        Step("0.1");
        Actions.SetFightingStyle(FightingStyle.eLaser);
        var text = Find<Transform>("text");
        Step("0.8");
        // By 0.8 the style text has shrunk partway; it is gone by 1.02.
        Assert.InRange(text.localScale.x, 0.1f, 0.9f);
        Step("0.22");
        Assert.False(text);
    }

    [Fact]
    public void AnEnemyDiesOnceAndNonLethalDamageNeverKills()
    {
        Step("0.1");
        var grunt = Grunt;
        grunt.TakeNonLethalDamage(100, Vector3.zero);
        // Non-lethal damage stops at 1 health however large the amount; the two lethal hits that
        // follow still count as a single death with one set of gibs.
        Assert.Equal(1, grunt.Health());
        grunt.TakeDamage(1, Vector3.zero);
        grunt.TakeDamage(1, Vector3.zero);
        Assert.Contains("combo=1 enemies=2", Step("0.1"));
        Assert.Equal(1, Count("enemy gibs"));
    }

    [Fact]
    public void AnInvinciblePlayerTakesNoDamage()
    {
        Step("0.1");
        Player.MakeInvincible();
        Player.TakeDamage(1, Vector3.zero);
        Assert.Equal(3, Player.Health());
    }

    /// <summary>
    /// Receives the hitbox's report of an enemy touched.
    /// </summary>
    class Listener : MonoBehaviour
    {
        public GameObject touched;
        public void TouchedEnemyObject(GameObject enemy) => touched = enemy;
    }

    [Fact]
    public void AHitboxReportsOnlyEnemiesAndOnlyToItsListener()
    {
        Step("0.1");
        var listener = new GameObject("listener").AddComponent<Listener>();
        // The listener is on the player's team, so the hitbox on the player must not report it.
        listener.gameObject.AddComponent<Damageable>().team = Team.ePlayer;
        // This hitbox keeps its prefab listener; the two below are pointed at the test listener.
        Object.Instantiate(Actions.punchPrefab, Grunt.transform.position, Quaternion.identity);
        foreach (var target in new Component[] { Grunt, Player })
        {
            var hitbox = (GameObject)Object.Instantiate(Actions.punchPrefab, target.transform.position, Quaternion.identity);
            ((EnemyDetector)hitbox.GetComponent(typeof(EnemyDetector))).listener = listener.gameObject;
        }
        Debug.log.Clear();
        Step("0.1");
        // An empty log means no SendMessage went unanswered.
        Assert.Empty(Debug.log);
        Assert.Equal(Grunt.gameObject, listener.touched);
        Assert.Equal(50, Grunt.Health());
    }
}
