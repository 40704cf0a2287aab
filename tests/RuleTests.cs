/*
 * Each test builds a small scene, either by spawning prefabs by path with Spawn or by creating
 * GameObjects and adding components. It then moves time forward with Wait, FrameLoop.Frame or
 * scripted input through Run, and asserts on health, cooldowns, colours, sprites, positions and
 * the NewsCast ticker text. Static values such as NewsCast.aliensKilled are read before the
 * action, so counts are checked as differences. Many timing checks come in pairs, one just before
 * a threshold and one just after, so each test pins where the change happens and not only the
 * final outcome.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UnitTests : InScene
{
    [Fact]
    public void HealthIsClampedToItsMaximumAndAKnockedOutEnemyGoesAfterATenthAndIsCountedOnceForTwoHitsInAFrame()
    {
        GameObject alien = Spawn("Enemies/MeleeEnemy_alien1", 0, 0);
        var unit = alien.GetComponent<EnemyUnit>();
        // Read first because the counter is static and may already hold earlier kills; the final
        // assert checks an increase of exactly one.
        int killed = NewsCast.aliensKilled;

        // A maximum of 0 is expected to be raised to 1.
        unit.setMaxHealth(0);
        Assert.Equal(1, unit.getMaxHealth());
        // Worked case: with max 4, setHealth(10) is held at 4 and the -3 leaves 1. Without the
        // clamp 7 would remain, and the two later hits could not knock the alien out.
        unit.setMaxHealth(4);
        unit.setHealth(10);
        unit.addHealth(-3);
        Wait(0.2f);
        Assert.True(alien != null);

        // Two hits in one frame: the first takes health from 1 to 0, and the second lands on an
        // enemy already knocked out and must not add a second kill.
        unit.addHealth(-1);
        unit.addHealth(-1);
        // Removal is delayed: the alien is still present 0.05 s after the knockout and gone by
        // 0.12 s.
        Wait(0.05f);
        Assert.True(alien != null);
        Wait(0.07f);
        Assert.True(alien == null);
        Assert.Equal(killed + 1, NewsCast.aliensKilled);
    }
}

public class AttackTests : InScene
{
    [Fact]
    public void ASecondAttackInsideTheCooldownIsRefusedAndAllowedAfterIt()
    {
        var attack = Spawn("Enemies/MeleeEnemy_alien1", 0, 0).GetComponent<MeleeAttack>();

        // An immediate repeat of the default attack is refused, while UltimateAttackMedium is
        // still accepted at the same moment.
        Assert.True(attack.DefaultAttack());
        Assert.False(attack.DefaultAttack());
        Assert.True(attack.UltimateAttackMedium());
        // At 0.9 s the default attack is still refused and by 1.05 s it is allowed, so its
        // cooldown ends between those two marks.
        Wait(0.9f);
        Assert.False(attack.DefaultAttack());
        Wait(0.15f);
        Assert.True(attack.DefaultAttack());
    }
}

public class HealthBarTests : InScene
{
    [Fact]
    public void TheBarTakesTheColourOfItsStageAndFlashesBelowOneFifthUntilItIsBackAtOneFifth()
    {
        var bar = new GameObject("HealthBar");
        var image = bar.AddComponent<UnityEngine.UI.Image>();
        var ui = bar.AddComponent<HealthBarUI>();
        var stages = new[] { new Color(1, 0, 0), new Color(1, 1, 0), new Color(0, 1, 0), new Color(0, 0, 1) };
        // healthStages is a private instance field, so it is set by reflection with four colours
        // ordered from lowest to highest health.
        typeof(HealthBarUI).GetField("healthStages", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(ui, stages);

        // With four stages, 0.6 is expected to pick index 2 and full health index 3.
        ui.setHealth(0.6f);
        Assert.Equal(stages[2], image.color);
        ui.setHealth(1f);
        Assert.Equal(stages[3], image.color);

        // Below one fifth the colour alternates: transparent white at 0.1 s, the lowest stage at
        // 0.6 s, and transparent again at 1.1 s.
        ui.setHealth(0.1f);
        Wait(0.1f);
        Assert.Equal(new Color(1, 1, 1, 0), image.color);
        Wait(0.5f);
        Assert.Equal(stages[0], image.color);
        Wait(0.5f);
        Assert.Equal(new Color(1, 1, 1, 0), image.color);

        // Exactly one fifth ends the flashing: the lowest stage shows at once and is still shown
        // after 1.2 s, longer than the 1 s between the two transparent samples above.
        ui.setHealth(0.2f);
        Assert.Equal(stages[0], image.color);
        Wait(1.2f);
        Assert.Equal(stages[0], image.color);
    }
}

public class PlayerTests : InScene
{
    [Fact]
    public void StartLetGoEarlyBringsNoHeroAndASecondKnockOutDoesNotProlongTheFirst()
    {
        var player = new GameObject("Player").AddComponent<Player>();
        player.id = 2;
        player.startPosition = new GameObject("Start").transform;
        Wait(0.1f);

        // Script commands are separated by ';': down and up name an input, and wait takes seconds.
        // Holding Start for 0.9 s leaves the player IDLE, while a 1.05 s hold makes it ACTIVE.
        Run("down Start_P2;wait 0.9;up Start_P2;wait 1");
        Assert.Equal(HeroState.IDLE, player.getState());
        Run("down Start_P2;wait 1.05;up Start_P2");
        Assert.Equal(HeroState.ACTIVE, player.getState());
        // A 0.9 s hold of Select leaves an active player ACTIVE.
        Run("down Select_P2;wait 0.9;up Select_P2;wait 1");
        Assert.Equal(HeroState.ACTIVE, player.getState());

        var hero = player.GetComponentInChildren<HeroUnit>();
        // The knockout at time 0 disables the player, and the hit at 1 s must not restart the
        // timer. The player is still disabled at 1.95 s and enabled again by 2.05 s, not near 3 s.
        hero.setHealth(0);
        Assert.True(player.isDisabled);
        Wait(1);
        hero.addHealth(-1);
        Wait(0.95f);
        Assert.True(player.isDisabled);
        Wait(0.1f);
        Assert.False(player.isDisabled);
        // Straight after re-enabling, a 99-point hit leaves isDisabled false within the same call.
        hero.addHealth(-99);
        Assert.False(player.isDisabled);
    }
}

public class HeroAnimationTests : InScene
{
    /// <summary>
    /// Adds the velocity and runs one frame, repeated round(seconds × 60) times, so 0.35 s is 21
    /// frames and 0.1 s is 6. Returns the sprite shown after the last frame.
    /// </summary>
    private static Sprite Walk(HeroUnit hero, Vector3 velocity, float seconds)
    {
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
        {
            hero.addVelocity(velocity);
            FrameLoop.Frame();
        }
        return hero.GetComponent<SpriteRenderer>().sprite;
    }

    [Fact]
    public void AttackAndHitCyclesHoldUntilTheyEndOnceAndTheSpriteMirrorsByDirection()
    {
        MakeCamera();
        var player = new GameObject("Player").AddComponent<Player>();
        player.id = 4;
        player.startPosition = new GameObject("Start").transform;
        Wait(0.1f);
        player.spawnHero();
        var hero = player.GetComponentInChildren<HeroUnit>();
        Wait(0.1f);

        // Walking toward -x shows MeleeHero_12 or 13 and sets scale x to -1.
        Assert.Matches("MeleeHero_1[23]", Walk(hero, new Vector3(-0.5f, 0, 0), 0.2f).name);
        Assert.Equal(-1, hero.transform.localScale.x);
        // The attack frames hold through 0.35 s of continued walking, and the walk frames are back
        // within a further 0.1 s.
        hero.playAttack();
        Assert.Matches("MeleeHero_[01]", Walk(hero, new Vector3(-0.5f, 0, 0), 0.35f).name);
        Assert.Matches("MeleeHero_1[23]", Walk(hero, new Vector3(-0.5f, 0, 0), 0.1f).name);

        // Moving along (0.5, 0, -0.5) shows MeleeHero_10 or 11 and keeps scale x at -1.
        Assert.Matches("MeleeHero_1[01]", Walk(hero, new Vector3(0.5f, 0, -0.5f), 0.3f).name);
        Assert.Equal(-1, hero.transform.localScale.x);
        // A hit from one unit to the right shows frames 4 or 5 with scale x 1; once that cycle
        // ends, the walk frames return with scale x back at -1.
        hero.OnHit(new Hit(hero.transform.position + Vector3.right));
        Assert.Matches("MeleeHero_[45]", Walk(hero, new Vector3(0.5f, 0, -0.5f), 0.35f).name);
        Assert.Equal(1, hero.transform.localScale.x);
        Assert.Matches("MeleeHero_1[01]", Walk(hero, new Vector3(0.5f, 0, -0.5f), 0.1f).name);
        Assert.Equal(-1, hero.transform.localScale.x);
    }
}

public class WaveTests : InScene
{
    /// <summary>
    /// Zeroes the health of whichever EnemyUnit FindObjectOfType returns, then waits 0.15 s before
    /// the caller checks again.
    /// </summary>
    private static void KillOne()
    {
        UnityEngine.Object.FindObjectOfType<EnemyUnit>().setHealth(0);
        Wait(0.15f);
    }

    [Fact]
    public void TheNextWaveComesWhenAFifthOrLessIsLeftAndAfterTheLastTheFirstComesAgain()
    {
        var manager = new GameObject("WaveManager").AddComponent<WaveManager>();
        manager.spawnPoints = new[] { new GameObject("Spawn") };
        // The first wave has no broadcast messages, so its name is shown; the second shows its
        // message instead. Both end with two spaces before the closing dashes.
        manager.waveList = new List<Wave>
        {
            new Wave { name = "Five", broadcastMessages = new string[0], waveInfo = new[] { new WaveInfo { type = EnemyType.MeleeEnemy, amount = 5 } } },
            new Wave { name = "One", broadcastMessages = new[] { "One more" }, waveInfo = new[] { new WaveInfo { type = EnemyType.Bees, amount = 1 } } }
        };
        Wait(0.05f);
        Assert.EndsWith("-- Five  --", NewsCast.text);

        // Killing three of five leaves two, which is 40 %, so the wave holds. The fourth kill
        // leaves one, exactly a fifth, and the next wave starts.
        KillOne();
        KillOne();
        KillOne();
        Assert.EndsWith("-- Five  --", NewsCast.text);
        KillOne();
        Assert.EndsWith("-- One more  --", NewsCast.text);

        // One kill after the switch keeps the second wave's text, and the next kill brings the
        // first wave back, as the list wraps after its last entry.
        KillOne();
        Assert.EndsWith("-- One more  --", NewsCast.text);
        KillOne();
        Assert.EndsWith("-- Five  --", NewsCast.text);
    }
}

public class NewsCastTests : InScene
{
    [Fact]
    public void TheTickerMovesOneCharacterATickInAFiftyCharacterWindowAndRefillsWithAHeadline()
    {
        var text = new GameObject("NewsCast").AddComponent<UnityEngine.UI.Text>();
        text.gameObject.AddComponent<NewsCast>();
        // After the first tick the 50-character window holds 49 spaces and 'A', and 'A' has been
        // taken from the front of the static text.
        NewsCast.text = "AB";
        Wait(0.05f);
        Assert.Equal(new string(' ', 49) + "A", text.text);
        Assert.Equal("B", NewsCast.text);

        // Once the text is used up it is refilled with one idleList headline in the form '--
        // headline  --', while the window has shifted by one more character.
        Wait(0.12f);
        Assert.Equal(new string(' ', 48) + "AB", text.text);
        Assert.Contains(NewsCast.idleList, headline => NewsCast.text == "-- " + headline + "  --");
    }
}

public class ScreenEffectTests : InScene
{
    [Fact]
    public void AWeakerShakeKeepsTheStrengthAStrongerOneRaisesItAndTheCameraReturnsToRestUnderItsRigAndTheNextShakeStartsAfresh()
    {
        Transform camera = MakeCamera().transform;
        var rig = new GameObject("Rig");
        rig.transform.position = new Vector3(0, 1, 0);
        camera.parent = rig.transform;
        Vector3 rest = camera.position;
        // Runs the given number of frames and returns the largest change on any one axis between
        // consecutive camera positions.
        float Largest(int frames)
        {
            float largest = 0;
            for (int i = 0; i < frames; i++)
            {
                Vector3 before = camera.position;
                FrameLoop.Frame();
                Vector3 step = camera.position - before;
                largest = Mathf.Max(largest, Mathf.Max(Mathf.Abs(step.x), Mathf.Max(Mathf.Abs(step.y), Mathf.Abs(step.z))));
            }
            return largest;
        }

        // A 0.005 request after 0.01 does not lower the strength, so steps stay between 0.001 and
        // 0.02.
        ScreenShake.instance.Shake(0.01f);
        ScreenShake.instance.Shake(0.005f);
        Assert.InRange(Largest(15), 0.001f, 0.02f);
        // Requesting 0.03 raises the strength, pushing the steps above 0.02.
        ScreenShake.instance.Shake(0.03f);
        Assert.InRange(Largest(15), 0.02f, 0.074f);
        // After 0.1 s the world position equals the rest position taken under the rig at y = 1.
        Wait(0.1f);
        Assert.Equal(rest, camera.position);
        // A new weak shake after rest does not carry the earlier 0.03 strength, so steps stay
        // below 0.01.
        ScreenShake.instance.Shake(0.005f);
        Assert.InRange(Largest(15), 0.001f, 0.01f);
    }

    [Fact]
    public void AFlareEasesTheExposureBackTowardOnePointFourAndSnapsToIt()
    {
        var tonemapping = MakeCamera().GetComponent<Tonemapping>();

        // The exposure drops to the requested 0.5 at once, is about 0.518 after 0.12 s, lies
        // between 1.3 and 1.39 after 20 s, and is exactly 1.4 after 25 s.
        ScreenShake.instance.Flare(0.5f, 0.1f);
        Assert.Equal(0.5f, tonemapping.exposureAdjustment);
        Wait(0.12f);
        Assert.Equal(0.518f, tonemapping.exposureAdjustment, 3);
        Wait(20);
        Assert.InRange(tonemapping.exposureAdjustment, 1.3f, 1.39f);
        Wait(5);
        Assert.Equal(1.4f, tonemapping.exposureAdjustment);
        // Once settled, the flare no longer writes the exposure, so a value set by hand stays at
        // 1.
        tonemapping.exposureAdjustment = 1;
        Wait(1);
        Assert.Equal(1f, tonemapping.exposureAdjustment);
    }
}

public class BuildingTests : InScene
{
    [Fact]
    public void ARebuiltBuildingStandsExactlyWhereItWasWithFullHealth()
    {
        MakeCamera();
        var building = new GameObject("Building");
        building.transform.position = new Vector3(3, 0, 3);
        var unit = building.AddComponent<BuildingUnit>();
        Wait(0.05f);
        // Max health is 3, so after the rebuild a 2-point hit leaves 1 and the building stays
        // where it is.
        unit.setMaxHealth(3);

        // Destroyed at time 0, the building has moved away from x = 3 by 5 s and stands exactly at
        // (3, 0, 3) again by 17.5 s.
        unit.setHealth(0);
        Wait(5);
        Assert.NotEqual(3f, building.transform.position.x);
        Wait(12.5f);
        Assert.Equal(new Vector3(3, 0, 3), building.transform.position);
        unit.addHealth(-2);
        Wait(1);
        Assert.Equal(new Vector3(3, 0, 3), building.transform.position);
    }
}

public class BombTests : InScene
{
    [Fact]
    public void ABombOutOfViewIsRemovedAndOneInViewExplodesOnceAfterFiveSeconds()
    {
        MakeCamera();
        // Bombs placed out of view are already gone when Spawn returns.
        GameObject outside = Spawn("Enemies/Bosses/Airplane/TimeBomb", 30, 0);
        GameObject carpetOutside = Spawn("Enemies/Bosses/Airplane/CarpetBomb", 0, -20);
        Assert.True(outside == null && carpetOutside == null);

        GameObject bomb = Spawn("Enemies/Bosses/Airplane/CarpetBomb", 0, 0);
        Spawn("Enemies/Bosses/Airplane/TimeBomb", 0, 0.5f);
        var unit = Spawn("Enemies/MeleeEnemy_tank1", 1.5f, 0).GetComponent<EnemyUnit>();
        unit.setMaxHealth(12);
        unit.fullHeal();
        // The carpet bomb's light is still at intensity 1 at 4.9 s and at 8 by 5 s, and the bomb
        // is gone by 5.2 s.
        Wait(4.9f);
        Assert.Equal(1f, bomb.GetComponent<Light>().intensity);
        Wait(0.1f);
        Assert.Equal(8f, bomb.GetComponent<Light>().intensity);
        Wait(0.2f);
        Assert.True(bomb == null);
        // Two explosion clones for the two bombs show that each exploded once.
        Assert.Equal(2, Count("part_explosion(Clone)"));
        // The tank, set to 12 health, survives both blasts and one more point.
        unit.addHealth(-1);
        Wait(0.2f);
        Assert.True(unit != null);
    }
}

public class ProjectileTests : InScene
{
    [Fact]
    public void TheLassoIgnoresWhatIsNoUnitAndLetsAUnitGoWithinTwo()
    {
        // A GameObject with a collider but no unit, 5 away, is not pulled.
        var rodeo = new GameObject("Rodeo").AddComponent<TheRodeo>();
        var post = new GameObject("Post");
        post.transform.position = new Vector3(0, 0, 5);
        post.AddComponent<SphereCollider>();
        Wait(0.05f);
        rodeo.UltimateAttackMedium();
        Wait(1);
        Assert.Equal(new Vector3(0, 0, 5), post.transform.position);

        // An alien at z = 3 is pulled to between 1.9 and 2 and then left where it is.
        GameObject alien = Spawn("Enemies/MeleeEnemy_alien1", 0, 3);
        rodeo.UltimateAttackMedium();
        Wait(1);
        Assert.InRange(alien.transform.position.z, 1.9f, 2f);
        Vector3 let = alien.transform.position;
        Wait(1);
        Assert.Equal(let, alien.transform.position);
    }

    [Fact]
    public void AHomingBulletKeepsItsTargetThenTakesTheNearestUnitPastAPlainColliderAndATorpedoTakesTheNearestPlayer()
    {
        // The wall at z = 20 starts nearer the bullet than the alien at z = 24. The alien being
        // picked once the target is destroyed shows that plain colliders are skipped.
        GameObject far = Spawn("Enemies/MeleeEnemy_alien1", 0, -10);
        GameObject near = Spawn("Enemies/MeleeEnemy_alien2", 0, 24);
        var wall = new GameObject("Wall");
        wall.transform.position = new Vector3(0, 0, 20);
        wall.AddComponent<SphereCollider>();
        var bullet = Spawn("HomingBullet", 0, 0).GetComponent<HomingBullet>();
        // A target set by hand is kept for 0.45 s while it exists.
        bullet.target = far;
        Wait(0.45f);
        Assert.Same(far, bullet.target);
        UnityEngine.Object.Destroy(far);
        Wait(0.05f);
        Assert.Same(near, bullet.target);

        // The torpedo at (-3, -3) is about 2.83 from the Player-tagged alien at (-5, -5) and about
        // 27.2 from the one at (0, 24), so it takes the nearer one as soon as it is spawned.
        far = Spawn("Enemies/MeleeEnemy_alien3", -5, -5);
        far.tag = "Player";
        near.tag = "Player";
        var torpedo = Spawn("Bosses/Submarine/Torpedo", -3, -3).GetComponent<Torpedo>();
        Assert.Same(far, torpedo.target);
    }

    [Fact]
    public void TheMeleeConeHitsEachUnitOnceAlongTheTurnedOrientationAndTheMineReachesThoseBehind()
    {
        MakeCamera();
        GameObject attacker = Spawn("Enemies/MeleeEnemy_tank1", 0, 0);
        var attack = attacker.GetComponent<MeleeAttack>();
        // Both the transform and the attack orientation face +x, toward the aliens at x = 1 and x
        // = 1.9.
        attacker.transform.rotation = Quaternion.LookRotation(Vector3.right);
        attack.setOrientation(Vector3.right);
        var front = Spawn("Enemies/MeleeEnemy_alien1", 1, 0).GetComponent<EnemyUnit>();
        var behind = Spawn("Enemies/MeleeEnemy_alien2", 1.9f, 0).GetComponent<EnemyUnit>();
        front.setMaxHealth(2);
        behind.setMaxHealth(1);

        // Both aliens survive the cone. Front, at max health 2, then dies to one more point, so
        // the cone removed at least one point but less than two; behind, with 1 health, was not
        // hit.
        attack.UltimateAttackSuper();
        Wait(0.2f);
        Assert.True(front != null && behind != null);
        front.addHealth(-1);
        Wait(0.2f);
        Assert.True(front == null);

        // A mine at x = -1, behind the attacker, kills the alien at x = 1.9 within 5.2 s, while
        // the attacker one unit from the mine survives.
        Spawn("Bosses/Submarine/Mine", -1, 0);
        Wait(5.2f);
        Assert.True(behind == null && attacker != null);
    }
}
