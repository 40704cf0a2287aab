using UnityEngine;
using Xunit;

public class UnitTests : InScene
{
    [Fact]
    public void HealthIsClampedToItsMaximumAndAKnockedOutEnemyGoesAfterATenthAndIsCounted()
    {
        GameObject alien = Spawn("Enemies/MeleeEnemy_alien1", 0, 0);
        var unit = alien.GetComponent<EnemyUnit>();
        int killed = NewsCast.aliensKilled;

        unit.setMaxHealth(0);
        Assert.Equal(1, unit.getMaxHealth());
        unit.setMaxHealth(4);
        unit.setHealth(10);
        unit.addHealth(-3);
        Wait(0.2f);
        Assert.True(alien != null);

        unit.addHealth(-1);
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

        Assert.True(attack.DefaultAttack());
        Assert.False(attack.DefaultAttack());
        Assert.True(attack.UltimateAttackMedium());
        Wait(0.9f);
        Assert.False(attack.DefaultAttack());
        Wait(0.15f);
        Assert.True(attack.DefaultAttack());
    }
}
