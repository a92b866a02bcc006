/*
 * Tests the level scene's rules using LevelGame's helpers. Most tests land the player with Land,
 * steer through aiming, walking, held keys and waits, and read enemy and car fields by name with
 * Get. Each checks one rule by its numbers against the level the base class sets up: damage per
 * hit, magazine counts, blast reach or spawn order.
 */
using System.Linq;
using Altevia.ArmyBattle;
using TPSShooter;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>The rules the level jobs rest on.</summary>
public class LevelRulesTests : LevelGame
{
    [Fact]
    public void EnemiesChaseOnceTheLevelShareIsDead()
    {
        Land(3);
        Assert.Equal(3, Level.myEnemies.Count);
        // After the first kill no enemy chases yet; the second kill turns chasing on for every
        // enemy left.
        Kill(Attacker);
        Assert.DoesNotContain(Level.myEnemies, e => e.Get<bool>("_isChasing"));
        Kill(Attacker);
        Assert.All(Level.myEnemies, e => Assert.True(e.Get<bool>("_isChasing")));
    }

    [Fact]
    public void SpawnsFillTheNearestPointsFirst()
    {
        var prefs = new PrefsStateSaver();
        prefs.UpdateLevels(2);
        prefs.SetCurLevel(2);
        // Opens level 2 directly, skipping the home scene, and waits 20 s for the landing.
        EngineHost.LoadScene("NewLevelScene");
        Do("wait 20");
        Vector3 landing = Player.transform.parent.position;
        Assert.True(Flat(landing) > 10);
        // Orders a spawn group's "Point" children by squared distance to the landing point,
        // nearest first.
        Vector3[] Nearest(string parent) => Named(parent).transform.Cast<Transform>().Where(t => t.name == "Point").Select(t => t.position)
            .OrderBy(p => (p - landing).sqrMagnitude).ToArray();
        CollectableObject[] pickups = All<CollectableObject>().Where(c => c.name != "GrenadePickup").ToArray();
        // Pickups of 50, 30 and 90 fill the three nearest collectable points in that order;
        // grenade pickups are left out.
        Assert.Equal(Nearest("CollectableSpawns").Take(3),
            new[] { 50, 30, 90 }.Select(q => pickups.Single(c => c.quantity == q).transform.position));
        Assert.Equal(Nearest("VehicleSpawns")[0], All<Vehicle>().Single().transform.position);
        // Both explosives sit on the two nearest points; sorting both sides by x makes the check
        // ignore their order.
        Assert.Equal(Nearest("ExplosiveSpawns").Take(2).OrderBy(p => p.x), All<ExplosiveDamager>().Select(x => x.transform.position).OrderBy(p => p.x));
    }

    [Fact]
    public void HeadShotsDoubleTheDamage()
    {
        Land();
        EnemyBehaviour enemy = Attacker;
        Aim(enemy.transform.position + new Vector3(0, 1.75f, 0));
        Do("key Mouse0", "wait 0.3");
        // The head shot leaves 60; the body shot then takes 20, leaving 40, so the head shot did
        // 40 from a full 100.
        Assert.Equal(60, enemy.Get<float>("_HP"));
        Aim(enemy.transform.position + Vector3.up);
        Do("key Mouse0", "wait 0.3");
        Assert.Equal(40, enemy.Get<float>("_HP"));
    }

    [Fact]
    public void ReloadFillsTheMagazineFromTheReserve()
    {
        Land();
        Do("key Alpha2");
        for (int i = 0; i < 5; i++) Do("key Mouse0", "wait 0.1");
        // The counter reads reserve/magazine: five shots leave 25 of 30 in the magazine and 90 in
        // reserve.
        Assert.Equal("90/25", TextOf("Text_Bullets"));
        Do("key R", "key Mouse0", "wait 1.6");
        // The reload takes 5 from the reserve to refill the magazine to 30; the shot fired during
        // it does not count.
        Assert.Equal("85/30", TextOf("Text_Bullets"));
        // Emptying and reloading drains the reserve 85 to 55 to 25 to 0, after three reloads the
        // magazine holds 25.
        for (int i = 0; i < 4 && Player.CurrentWeaponBehaviour.BulletsAmount > 0; i++)
        {
            Hold(KeyCode.Mouse0, () => Player.CurrentWeaponBehaviour.BulletsInMag > 0);
            Do("key R", "wait 1.6");
        }
        Assert.Equal("0/25", TextOf("Text_Bullets"));
        Hold(KeyCode.Mouse0, () => Player.CurrentWeaponBehaviour.BulletsInMag > 0);
        Do("key R", "wait 1.6", "key Mouse0");
        // With an empty reserve the reload adds nothing, leaving 0/0.
        Assert.Equal("0/0", TextOf("Text_Bullets"));
    }

    [Fact]
    public void GrenadeBlastReachesItsRadiusOnly()
    {
        Land();
        EnemyBehaviour enemy = Attacker, other = Level.myEnemies.Single(e => e != enemy);
        WalkTo(enemy.transform.position, 7);
        Look(0, -Find<TPSCamera>().transform.Find("Pivot").eulerAngles.x);
        // Thrown from 7 units, the grenade kills the attacker but not the other enemy; the second
        // throw, with the view turned to 90, must return 30 or more.
        Assert.True(Throw() < 30);
        Assert.False(enemy.Get<bool>("_isAlive"));
        Assert.True(other.Get<bool>("_isAlive"));
        Look(0, 90);
        Assert.True(Throw() >= 30);
    }

    [Fact]
    public void CarExplodesOnce()
    {
        Land();
        VehicleHP car = All<VehicleHP>().Single();
        WalkTo(car.transform.position, 6.5f);
        Throw();
        ParticleSystem flames = car.Get<ParticleSystem>("_flameEffect");
        Assert.True(car.WasExplode && flames.isPlaying);
        Do("wait 1.5");
        // A second grenade after the blast leaves the flames stopped: the wreck does not explode
        // again.
        Throw();
        Assert.False(flames.isPlaying);
        WalkTo(car.transform.position, 2.5f);
        Aim(car.transform.position + Vector3.up);
        Do("key E");
        // The wreck cannot be entered: no get-in button, and E does nothing.
        Assert.False(Active("Button_GetInCar") || Player.IsDrivingCar);
    }

    [Fact]
    public void OnlyTheDrivenCarThrowsThePlayerOut()
    {
        Land(8);
        VehicleHP[] cars = All<VehicleHP>().OrderBy(c => Flat(c.transform.position - Player.transform.position)).ToArray();
        WalkTo(cars[0].transform.position, 2.5f);
        Aim(cars[0].transform.position + Vector3.up);
        Do("key E");
        float health = Health;
        // Destroying the other car, not the one being driven, leaves the player in their car with
        // unchanged health.
        cars[1].DamageCar(cars[1].hP);
        Assert.True(cars[1].WasExplode && Player.IsDrivingCar);
        Assert.Equal(health, Health);
    }

    [Fact]
    public void AMechWalksAgainOnceThePlayerIsDead()
    {
        Land();
        EnemyBehaviour mech = Attacker.Set("isMech", true);
        NavMeshAgent agent = mech.GetComponent<NavMeshAgent>();
        EngineHost.Frame();
        // The mech stands still while the player lives and walks again on the frame after the
        // player dies.
        Assert.True(agent.isStopped);
        Find<PlayerHP>().ReduceHp(100);
        EngineHost.Frame();
        Assert.False(agent.isStopped);
    }

    [Fact]
    public void CheatWallIsDetectedWithinTenUnits()
    {
        Land();
        Transform wall = Named("CheatWall").transform, player = Player.transform;
        WalkTo(wall.position, 12);
        Assert.False(Active("PanelCheatCode"));
        Hold(KeyCode.W, () => !Active("PanelCheatCode"));
        // The panel appears between 9.8 and 10 units from the wall; the lower bound allows for the
        // last frame's step.
        Assert.InRange(Vector3.Distance(player.position, wall.position), 9.8f, 10);
    }

    [Fact]
    public void ContinueBringsThePlayerBack()
    {
        Land();
        Aim(Attacker.transform.position);
        // The attacker wears the player down to 5 health or less, capped at 3000 frames, and
        // holding W lets it finish the kill.
        for (int i = 0; i < 3000 && Health > 5; i++) EngineHost.Frame();
        Hold(KeyCode.W, () => Player.IsAlive);
        Vector3 position = Player.transform.position;
        Do("wait 1");
        // Once dead the player stays put and stops aiming, and input updating stops.
        Assert.Equal(position, Player.transform.position);
        Assert.False(Player.GetComponent<Animator>().GetBool("IsAiming"));
        Assert.True(Active("PanelGameOver") && !Active("PlayerUI") && !Active("Controls"));
        Assert.False(Level.myInputController.IsVariablesUpdating);
        Do("click LevelEndUI.Continue");
        Assert.True(Player.IsAlive && Active("PlayerUI") && Active("Controls") && !Active("PanelGameOver"));
        // Continue restores full health of 100 and the player UI, and the player can walk more
        // than 2 units in a second.
        Assert.Equal(100, Health);
        position = Player.transform.position;
        Do("key W 1");
        Assert.True(Vector3.Distance(position, Player.transform.position) > 2);
    }
}
