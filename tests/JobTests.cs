/*
 * Plays the game through scripted input and checks the screens and log text that come out. Each
 * test builds a StartRun from a semicolon-separated script of Join, Press and Wave fragments and
 * raw commands. It then reads screens by their place among the script's show commands, counting
 * from 0, and takes a named object's line, position or sprite from them. The times in the
 * assertions are sums of the script's waits.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, run from the start with input commands, read from what show and the log print.</summary>
public class JobTests
{
    /// <summary>
    /// The result starts with ';' so it can be appended straight after another command.
    /// Every(0.25f, 2) gives ";wait 0.25;show;wait 0.25;show": 15 frames before each show.
    /// </summary>
    private static string Every(float seconds, int times)
    {
        return string.Concat(Enumerable.Repeat(";wait " + seconds + ";show", times));
    }

    /// <summary>
    /// Matching is by prefix, so numbered names such as alien4 count, while plane, submarine and
    /// airplane lines do not.
    /// </summary>
    private static bool IsEnemy(string line)
    {
        return line.StartsWith("alien") || line.StartsWith("tank") || line.StartsWith("bee");
    }

    [Fact]
    public void StartFadesTheSplashScrollsTheTickerShowsEightPortraitsAndAnnouncesTheFirstWave()
    {
        var run = new StartRun("show;wait 1.8;show;wait 0.8;show;wait 4.5;show");

        // Screen 0 comes before any wait, so the splash is still opaque white. Screen 1 follows
        // 1.8 s of waits and is expected to end its colour in 0.66. By screen 3, 7.1 s in, the
        // splash has no line at all.
        Assert.Equal("Splash image RGBA(1.00, 1.00, 1.00, 1.00)", run.Line(1, "Splash"));
        Assert.Contains("0.66)", run.Line(2, "Splash"));
        Assert.Null(run.Line(3, "Splash"));
        for (int id = 1; id <= 8; id++) Assert.NotNull(run.Line(0, "Portrait " + id));
        Assert.Contains("Spawning wave: First contact", run.output);
        Assert.Equal(3, run.screens[0].Count(IsEnemy));
        Assert.NotEqual(run.Line(1, "NewsCast"), run.Line(2, "NewsCast"));
        Assert.Contains("-- Aliens land in Neo-York", run.Line(2, "NewsCast"));
    }

    [Fact]
    public void StartHeldASecondOrZBringsTheHeroToItsStartAndHidesItsPortrait()
    {
        var run = new StartRun(StartRun.Join("2") + ";show;down Start_P3;wait 0.5;up Start_P3;wait 1;" + StartRun.Join("1") + ";show");

        // The expected start points fit x = 2·id − 9 at z = −2: id 1 at −7, id 2 at −5, id 4 at
        // −1, id 5 at 1 and id 6 at 3. Start_P3 is held only 0.5 s, so hero 3 must still be absent
        // and its portrait still shown.
        Assert.Equal(new Vector3(-5, 0, -2), run.Position(0, "Hero 2"));
        Assert.Null(run.Line(0, "Portrait 2"));
        Assert.NotNull(run.Line(0, "Portrait 1"));
        Assert.Null(run.Line(1, "Hero 3"));
        Assert.NotNull(run.Line(1, "Portrait 3"));
        Assert.Equal(new Vector3(-7, 0, -2), run.Position(1, "Hero 1"));
        Assert.Null(run.Line(1, "Portrait 1"));
    }

    [Fact]
    public void XOrSelectHeldASecondRemovesTheHeroAndShowsThePortraitAgain()
    {
        var run = new StartRun(StartRun.Join("1") + ";" + StartRun.Join("2") + ";down X;down Select_P2;wait 0.1;up X;wait 1.05;up Select_P2;wait 0.1;show");

        // Select_P2 stays down 1.15 s in all, and afterwards both heroes are expected gone with
        // both portraits back.
        Assert.Null(run.Line(0, "Hero 1"));
        Assert.Null(run.Line(0, "Hero 2"));
        Assert.NotNull(run.Line(0, "Portrait 1"));
        Assert.NotNull(run.Line(0, "Portrait 2"));
    }

    [Fact]
    public void TheStickOrTheKeysWalkTheHeroWithWalkAndIdleCyclesAndMirroring()
    {
        var run = new StartRun(StartRun.Join("5") + ";axis LeftJoystickX_P5 0.3;wait 0.3;show;axis LeftJoystickX_P5 1;wait 0.3;show"
            + ";axis LeftJoystickX_P5 -1;wait 0.3;show;axis LeftJoystickX_P5 0;wait 0.15;show");

        // A stick at 0.3 for 0.3 s leaves hero 5 exactly at its start. At 1 it passes x 1.5 on
        // walk frame 13. At −1 it falls back more than 0.3 and is mirrored, and at 0 it keeps
        // facing left on frame 8.
        Assert.Equal(new Vector3(1, 0, -2), run.Position(0, "Hero 5"));
        Assert.True(run.Position(1, "Hero 5").x > 1.5f);
        Assert.Equal("BridatorHero_13", run.Sprite(1, "Hero 5"));
        Assert.True(run.Position(2, "Hero 5").x < run.Position(1, "Hero 5").x - 0.3f);
        Assert.Equal("BridatorHero_13 mirrored", run.Sprite(2, "Hero 5"));
        Assert.Equal("BridatorHero_8 mirrored", run.Sprite(3, "Hero 5"));

        var keys = new StartRun(StartRun.Join("1") + ";down A;wait 0.3;up A;show;down S;wait 0.2;up S;show");
        // Held for 0.3 s, A takes hero 1 more than 0.3 left of its start at −7 and mirrors it. S
        // moves it below z −2.2 and turns it unmirrored on frame 10.
        Assert.True(keys.Position(0, "Hero 1").x < -7.3f);
        Assert.Equal("MeleeHero_13 mirrored", keys.Sprite(0, "Hero 1"));
        Assert.True(keys.Position(1, "Hero 1").z < -2.2f);
        Assert.Equal("MeleeHero_10", keys.Sprite(1, "Hero 1"));
    }

    [Fact]
    public void MeleeAttacksShowASpritePushUnitsInTheConeAndARepeatInsideTheCooldownIsRefused()
    {
        var run = new StartRun(StartRun.Join("4") + ";" + StartRun.Press("A_P4") + ";" + StartRun.Press("A_P4") + ";show;wait 0.4;"
            + StartRun.Press("X_P4") + ";show");
        // Two presses in a row must leave a single AttackSprite, placed 0.5 above hero 4's start
        // at x −1.
        Assert.Equal("AttackSprite(Clone) (-1.00, 0.50, -2.00)", run.Lines(0, "AttackSprite(Clone)").Single());
        Assert.Matches("^MeleeHero_[01]$", run.Sprite(0, "Hero 4"));
        Assert.Equal("MeleeHero_0", run.Sprite(1, "Hero 4"));

        var push = new StartRun(StartRun.Join("4") + ";axis LeftJoystickX_P4 1;wait 0.1;axis LeftJoystickX_P4 0;wait 1.2;show;" + StartRun.Press("A_P4") + ";show");
        Vector3 hero = push.Position(1, "Hero 4");
        // Index 2 picks the third line that starts with alien4. After the attack, that line must
        // be at least 0.4 farther from the hero than before.
        Vector3 before = StartRun.Position(push.Lines(0, "alien4")[2]), after = StartRun.Position(push.Lines(1, "alien4")[2]);
        Assert.True(Vector3.Distance(hero, after) > Vector3.Distance(hero, before) + 0.4f);

        var keys = new StartRun(StartRun.Join("1") + ";" + StartRun.Press("Q") + ";show");
        Assert.Equal("AttackSprite(Clone) (-7.00, 0.50, -2.00)", keys.Line(0, "AttackSprite(Clone)"));
    }

    [Fact]
    public void BridatorFiresAHomingBulletAFanOfTenAndASuperLineThatGrowsAndHides()
    {
        var run = new StartRun(StartRun.Join("5") + ";" + StartRun.Press("A_P5") + ";show;" + StartRun.Press("X_P5") + ";show;"
            + StartRun.Press("Y_P5") + ";wait 1;show;wait 3;show;wait 2;show");

        // Hero 5 starts at (1, 0, −2), so the first bullet is seen 2.5 ahead of it in z.
        Assert.Equal("HomingBullet(Clone) (1.00, 0.00, 0.50)", run.Line(0, "HomingBullet(Clone)"));
        // Skip(1) drops the single bullet fired earlier, leaving the ten of the fan.
        string[] fan = run.Lines(1, "HomingBullet(Clone)").Skip(1).ToArray();
        Assert.Equal(10, fan.Length);
        Assert.All(fan, line => Assert.True(Vector3.Distance(StartRun.Position(line), new Vector3(1, 0, -2)) < 2.6f));
        // Index 1 is hero 5's second drawn line, the one with line endpoints. Its end goes from z
        // 2.2 after 1 s to 8.2 after 4 s, 2 units a second. Two seconds later only one Hero 5 line
        // is left.
        Assert.EndsWith("line (0.00, 0.00, 0.00) to (0.00, 0.00, 2.20)", run.Lines(2, "Hero 5")[1]);
        Assert.EndsWith("to (0.00, 0.00, 8.20)", run.Lines(3, "Hero 5")[1]);
        Assert.Single(run.Lines(4, "Hero 5"));
    }

    [Fact]
    public void RodeoFiresABurstOfSixAndItsLassoPullsAUnitAheadToWithinTwo()
    {
        var run = new StartRun(StartRun.Join("6") + ";" + StartRun.Press("S") + ";wait 0.3;show;wait 0.7;show;" + StartRun.Join("3") + ";"
            + StartRun.Press("A") + ";wait 0.2;show");

        Assert.InRange(run.Position(0, "Building").z, 0.5f, 2f);
        Assert.InRange(Vector3.Distance(run.Position(1, "Building"), new Vector3(3, 0, -2)), 1.9f, 2f);
        Assert.Equal(run.Position(1, "Building"), run.Position(2, "Building"));
        // The lasso should leave the building between 1.9 and 2 from hero 6's start at (3, 0, −2).
        // Six bullets must sit at x −3, hero 3's start x.
        Assert.Equal(6, run.Lines(2, "Bullet(Clone)").Count(line => StartRun.Position(line).x == -3));
    }

    [Fact]
    public void HitsPushAndHurtTheHeroWhoIsKnockedOutForTwoSecondsAndComesBackAtFullHealth()
    {
        var run = new StartRun(StartRun.Join("1") + ";wait 0.75" + Every(0.25f, 12) + ";down D;wait 1;up D;show;wait 1.5" + Every(1, 5));

        // The screens are 0–11, 0.25 s apart from 0.75 s, then 12 after D is held 1 s, then 13–17
        // a second apart. Any of screens 0–10 must show hurt frame 4 or 5.
        Assert.Contains(run.screens.Take(11), screen => screen.Any(l => l.StartsWith("Hero 1 ") && (l.Contains("MeleeHero_4") || l.Contains("MeleeHero_5"))));
        Assert.NotEqual(run.Position(0, "Hero 1"), run.Position(10, "Hero 1"));
        Assert.Matches("^MeleeHero_[23]$", run.Sprite(11, "Hero 1"));
        Assert.Matches("^MeleeHero_[23]$", run.Sprite(12, "Hero 1"));
        // During the knockout, D held for a second may move hero 1 at most 0.2 to the right.
        Assert.True(run.Position(12, "Hero 1").x < run.Position(11, "Hero 1").x + 0.2f);
        for (int i = 13; i < 18; i++) Assert.DoesNotMatch("^MeleeHero_[23]$", run.Sprite(i, "Hero 1"));
    }

    [Fact]
    public void MeleeEnemiesOfEveryKindChaseTheNearestHeroAndStrikeWithinOneUnit()
    {
        var run = new StartRun(StartRun.Wave + ";down Z;down Start_P8;wait 0.1;up Z;wait 1;up Start_P8;wait 0.1" + Every(0.25f, 4));

        Vector3[] Heroes(int i) => new[] { run.Position(i, "Hero 1"), run.Position(i, "Hero 8") };
        // before[i] and after[i] are paired by index, which assumes each enemy keeps its place in
        // the screen's order.
        string[] before = run.screens[0].Where(IsEnemy).ToArray(), after = run.screens[3].Where(IsEnemy).ToArray();
        Assert.Equal(new[] { "alien", "tank", "bee" }, new[] { "alien", "tank", "bee" }.Where(kind => before.Any(l => l.StartsWith(kind))));
        for (int i = 0; i < before.Length; i++)
        {
            // Index 0 is Hero 1 and 1 is Hero 8; on a tie the enemy counts as nearest Hero 8.
            int nearest = Vector3.Distance(StartRun.Position(before[i]), Heroes(0)[0]) < Vector3.Distance(StartRun.Position(before[i]), Heroes(0)[1]) ? 0 : 1;
            Vector3 now = StartRun.Position(after[i]);
            // Three screens later, 0.75 s on, each enemy must be within 1.2 of that hero, or at
            // least 1 nearer to where the hero stood.
            Assert.True(Vector3.Distance(now, Heroes(3)[nearest]) < 1.2f
                || Vector3.Distance(now, Heroes(0)[nearest]) < Vector3.Distance(StartRun.Position(before[i]), Heroes(0)[nearest]) - 1);
        }
        Assert.Equal(new Vector3(-7, 0, -2), run.Position(0, "Hero 1"));
        Assert.Equal("MeleeHero_4", run.Sprite(1, "Hero 1"));
        Assert.Contains(run.screens[1].Where(IsEnemy), l => Vector3.Distance(StartRun.Position(l), run.Position(0, "Hero 1")) < 1);
    }

    [Fact]
    public void PlanesCloseToFourUnitsAndShootBulletsThatHit()
    {
        var run = new StartRun(StartRun.Wave + ";" + StartRun.Wave + ";" + StartRun.Join("5") + Every(0.1f, 9));

        Vector3 hero = run.Position(0, "Hero 5");
        // shot is the first screen showing a bullet. The plane must be 3.3–4.1 from hero 5 there
        // and have moved under 0.05 since the screen before.
        int shot = run.screens.FindIndex(screen => screen.Any(l => l.StartsWith("Bullet(Clone)")));
        Assert.InRange(Vector3.Distance(run.Position(shot, "plane1"), hero), 3.3f, 4.1f);
        Assert.True(Vector3.Distance(run.Position(shot - 1, "plane1"), run.Position(shot, "plane1")) < 0.05f);
        Assert.Equal(hero, run.Position(shot, "Hero 5"));
        Assert.Equal("BridatorHero_4 mirrored", run.Sprite(shot + 1, "Hero 5"));
        Assert.Empty(run.Lines(shot + 1, "Bullet(Clone)"));
    }

    [Fact]
    public void AKilledEnemyGoesAndTheCounterCountsIt()
    {
        var run = new StartRun(StartRun.Wave + ";" + StartRun.Join("5") + ";wait 0.25" + Every(0.25f, 6));

        // The kill shows between screens 4 and 5, 1.25 s and 1.5 s after hero 5 joins. The counter
        // steps from 0 to 1 as one enemy line goes.
        Assert.Equal("Counter: Aliens Killed: 0", run.Line(4, "Counter"));
        Assert.Equal("Counter: Aliens Killed: 1", run.Line(5, "Counter"));
        Assert.Equal(run.screens[4].Count(IsEnemy) - 1, run.screens[5].Count(IsEnemy));
    }

    [Fact]
    public void RForcesTheNextWaveWhichStartsOverAfterTheLastAndEachIsAnnounced()
    {
        var run = new StartRun(string.Join(";", Enumerable.Repeat(StartRun.Wave, 5)) + Every(1, 20));

        string[] waves = run.output.Split('\n').Where(l => l.Contains("Spawning wave") || l.Contains("No more waves")).ToArray();
        // Split(": ").Last() keeps the text after the last ": ". The two Replace calls then cut
        // "No more waves left, starting from first wave</color>" down to "No more waves".
        Assert.Equal(new[] { "First contact", "Heavy metal", "Air raid", "Deep trouble", "Sky fall", "No more waves", "First contact" },
            waves.Select(l => l.Split(": ").Last().Replace("</color>", "").Replace(" left, starting from first wave", "")));
        Assert.Contains(run.screens, screen => screen.Any(l => l.StartsWith("NewsCast") && l.Contains("-- Air raid  --")));
        Assert.Contains(run.screens, screen => screen.Any(l => l.StartsWith("NewsCast") && l.Contains("Alien tanks and bees")));
    }

    [Fact]
    public void TheTickerScrollsOneCharacterATenthInAFiftyCharacterWindowWithIdleHeadlines()
    {
        var run = new StartRun("wait 0.1" + Every(1, 12));

        // Substring(10) drops the ten characters of "NewsCast: ", leaving the ticker's
        // 50-character window.
        string[] texts = run.screens.Select(screen => screen.Single(l => l.StartsWith("NewsCast")).Substring(10)).ToArray();
        Assert.All(texts, text => Assert.Equal(50, text.Length));
        for (int i = 1; i < texts.Length; i++)
        {
            // shift is the smallest k at which the new text begins with the old text from k. A
            // second at one character a tenth gives 10.
            int shift = Enumerable.Range(0, 50).First(k => texts[i].StartsWith(texts[i - 1].Substring(k)));
            Assert.Equal(10, shift);
        }
        Assert.Contains("---- Poll: Mayor", texts[4]);
        Assert.Contains("---- Athletes succesfully", texts[11]);
    }

    [Fact]
    public void TheSubmarinePatrolsItsNodesFiresTorpedoesAtTheNearestHeroAndDropsMinesThatGoOffAfterFiveSeconds()
    {
        var run = new StartRun(StartRun.Wave + ";" + StartRun.Wave + ";" + StartRun.Wave + ";" + StartRun.Join("5") + Every(0.5f, 24));

        var nodes = new[] { new Vector3(-5, 0, 4), new Vector3(5, 0, 4), new Vector3(0, 0, -3) };
        // Some screen must show the submarine within 2.5 of one of its three nodes.
        Assert.Contains(run.screens, screen => nodes.Any(node => Vector3.Distance(StartRun.Position(screen.Single(l => l.StartsWith("submarine"))), node) < 2.5f));
        int fired = run.screens.FindIndex(screen => screen.Any(l => l.StartsWith("Torpedo(Clone)")));
        float Gap(int i) => Vector3.Distance(run.Position(i, "Torpedo(Clone)"), run.Position(i, "Hero 5"));
        Assert.True(Gap(fired + 2) < Gap(fired + 1) && Gap(fired + 1) < Gap(fired));
        string mine = run.Line(4, "Mine(Clone)");
        // The mine's full line, name and position, must appear on screens 4 to 13 only. That is
        // ten screens 0.5 s apart, five seconds, and the mine must not move in that time.
        Assert.Equal(new[] { 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 }, Enumerable.Range(0, 24).Where(i => run.screens[i].Contains(mine)));
    }

    [Fact]
    public void TheAirplaneBombsInCornerAndStraightPassesRestsAndStartsOver()
    {
        var run = new StartRun(string.Join(";", Enumerable.Repeat(StartRun.Wave, 4)) + Every(0.5f, 125));

        string bomb = run.Line(0, "TimeBomb(Clone)");
        int gone = run.screens.FindIndex(screen => !screen.Contains(bomb));
        // The time bomb from screen 0 is gone by screen 9, 4.5 s later. The Replace keeps its
        // coordinates, so part_explosion must appear at the same spot.
        Assert.Equal(9, gone);
        Assert.Contains(bomb.Replace("TimeBomb", "part_explosion"), run.screens[gone]);
        // Distinct counts lines by name and position, so 17 means carpet bombs seen at 17
        // different places.
        Assert.Equal(17, run.screens.SelectMany(screen => screen.Where(l => l.StartsWith("CarpetBomb(Clone)"))).Distinct().Count());
        // rest is the first screen from which the airplane stays put for eight screens, four
        // seconds. A time bomb must show up again after that rest.
        int rest = Enumerable.Range(0, 115).First(i => Enumerable.Range(i, 8).All(j => run.Position(j, "airplane") == run.Position(i, "airplane")));
        Assert.True(Vector3.Distance(run.Position(rest, "airplane"), new Vector3(-4, 0, 6)) < 1.1f);
        Assert.Contains(run.screens.Skip(rest + 8), screen => screen.Any(l => l.StartsWith("TimeBomb(Clone)")));
    }

    [Fact]
    public void TheBuildingKnockedOutSinksWaitsFiveSecondsAndRisesBack()
    {
        var run = new StartRun(StartRun.Join("6") + ";" + StartRun.Press("A") + Every(1, 9));

        Assert.InRange(run.Position(0, "Building").y, -1.9f, -0.1f);
        // Screens 1 to 5, one second apart, hold the building at y −2.02. On screen 6 it has begun
        // to rise, and by screen 8 it is back at (3, 0, 3).
        for (int i = 1; i < 6; i++) Assert.Equal(-2.02f, run.Position(i, "Building").y);
        Assert.True(run.Position(6, "Building").y > -2);
        Assert.Equal("Building (3.00, 0.00, 3.00)", run.Line(8, "Building"));
    }

    [Fact]
    public void HitsShakeTheCameraBackToRestAndExplosionsFlareTheExposureBackTo14()
    {
        var run = new StartRun(string.Join(";", Enumerable.Repeat(StartRun.Wave, 4)) + ";" + StartRun.Join("1") + Every(0.5f, 64));

        // Each screen's first line is its header. The text from "camera" holds the camera
        // position, and the last word is the exposure.
        string[] cameras = run.screens.Select(screen => screen[0].Substring(screen[0].IndexOf("camera"))).ToArray();
        float[] exposures = cameras.Select(c => float.Parse(c.Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
        Assert.Contains(cameras, c => !c.StartsWith("camera (0.00, 10.00, -8.00)"));
        Assert.Equal("camera (0.00, 10.00, -8.00) exposure 1.40", cameras[60]);
        // flare is the first screen with exposure below 1.4. It must read 0.5–0.55 and then rise
        // over the next two screens.
        int flare = Array.FindIndex(exposures, e => e < 1.4f);
        Assert.InRange(exposures[flare], 0.5f, 0.55f);
        Assert.True(exposures[flare + 1] > exposures[flare] && exposures[flare + 2] > exposures[flare + 1]);
    }
}
