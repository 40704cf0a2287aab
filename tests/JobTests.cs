using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job, run from the start with input commands, read from what show and the log print.</summary>
public class JobTests
{
    private static string Every(float seconds, int times)
    {
        return string.Concat(Enumerable.Repeat(";wait " + seconds + ";show", times));
    }

    private static bool IsEnemy(string line)
    {
        return line.StartsWith("alien") || line.StartsWith("tank") || line.StartsWith("bee");
    }

    [Fact]
    public void StartFadesTheSplashScrollsTheTickerShowsEightPortraitsAndAnnouncesTheFirstWave()
    {
        var run = new StartRun("show;wait 1.8;show;wait 0.8;show;wait 4.5;show");

        Assert.Equal("Splash image RGBA(1.00, 1.00, 1.00, 1.00)", run.Line(1, "Splash"));
        Assert.Contains("0.66)", run.Line(2, "Splash"));
        Assert.Null(run.Line(3, "Splash"));
        for (int id = 1; id <= 8; id++) Assert.NotNull(run.Line(0, "Portrait " + id));
        Assert.Contains("Spawning wave: First contact", run.output);
        Assert.Equal(3, run.screens[0].Count(IsEnemy));
        Assert.NotEqual(run.Line(1, "NewsCast"), run.Line(2, "NewsCast"));
        Assert.Contains("Little green visitors", run.Line(3, "NewsCast"));
    }

    [Fact]
    public void StartHeldASecondOrZBringsTheHeroToItsStartAndHidesItsPortrait()
    {
        var run = new StartRun(StartRun.Join("2") + ";show;down Start_P3;wait 0.5;up Start_P3;wait 1;" + StartRun.Join("1") + ";show");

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

        Assert.Equal(new Vector3(1, 0, -2), run.Position(0, "Hero 5"));
        Assert.True(run.Position(1, "Hero 5").x > 1.5f);
        Assert.Equal("BridatorHero_13", run.Sprite(1, "Hero 5"));
        Assert.True(run.Position(2, "Hero 5").x < run.Position(1, "Hero 5").x - 0.3f);
        Assert.Equal("BridatorHero_13 mirrored", run.Sprite(2, "Hero 5"));
        Assert.Equal("BridatorHero_8 mirrored", run.Sprite(3, "Hero 5"));

        var keys = new StartRun(StartRun.Join("1") + ";down A;wait 0.3;up A;show;down S;wait 0.2;up S;show");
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
        Assert.Equal("AttackSprite(Clone) (-1.00, 0.50, -2.00)", run.Lines(0, "AttackSprite(Clone)").Single());
        Assert.Matches("^MeleeHero_[01]$", run.Sprite(0, "Hero 4"));
        Assert.Equal("MeleeHero_0", run.Sprite(1, "Hero 4"));

        var push = new StartRun(StartRun.Join("4") + ";axis LeftJoystickX_P4 1;wait 0.1;axis LeftJoystickX_P4 0;wait 0.9;show;" + StartRun.Press("A_P4") + ";show");
        Assert.Equal(push.Lines(0, "alien2")[0], push.Lines(0, "alien2")[1]);
        Vector3 hero = push.Position(1, "Hero 4");
        string[] aliens = push.Lines(1, "alien2");
        Assert.True(Vector3.Distance(hero, StartRun.Position(aliens[0])) > Vector3.Distance(hero, StartRun.Position(aliens[1])) + 0.4f);

        var keys = new StartRun(StartRun.Join("1") + ";" + StartRun.Press("Q") + ";show");
        Assert.Equal("AttackSprite(Clone) (-7.00, 0.50, -2.00)", keys.Line(0, "AttackSprite(Clone)"));
    }

    [Fact]
    public void BridatorFiresAHomingBulletAFanOfTenAndASuperLineThatGrowsAndHides()
    {
        var run = new StartRun(StartRun.Join("5") + ";" + StartRun.Press("A_P5") + ";show;" + StartRun.Press("X_P5") + ";show;"
            + StartRun.Press("Y_P5") + ";wait 1;show;wait 3;show;wait 2;show");

        Assert.Equal("HomingBullet(Clone) (1.00, 0.00, 0.50)", run.Line(0, "HomingBullet(Clone)"));
        string[] fan = run.Lines(1, "HomingBullet(Clone)").Skip(1).ToArray();
        Assert.Equal(10, fan.Length);
        Assert.All(fan, line => Assert.True(Vector3.Distance(StartRun.Position(line), new Vector3(1, 0, -2)) < 2.6f));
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
        Assert.Equal(6, run.Lines(2, "Bullet(Clone)").Count(line => StartRun.Position(line).x == -3));
    }
}
