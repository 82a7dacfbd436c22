/*
 * Exercises weapons, turrets, damage, spawners and auto-aim by building small scenes through
 * Scene, advancing frames with Engine.Step and asserting on component state and on the engine's
 * log. The static helpers build targets, shooters, turrets and traffic cars, so each test sets
 * only what it varies. GameTest's constructor resets the engine before each test. Shots are
 * counted from log lines, not from spawned projectiles, so every test that reads Shots depends on
 * firing writing that log prefix.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
    /// <summary>
    /// Counts all firing lines in Engine.Logs, so the result is cumulative within a test: expecting
    /// 2 after an earlier 1 means exactly one more shot fired in between.
    /// </summary>
    static int Shots() { return Engine.Logs.Count(l => l.StartsWith("Firing projectile")); }

    /// <summary>
    /// Places a car with the given health at (x, 0, z) and returns its DamageReceiver. Health
    /// defaults to 40, the figure the damage-range assertions subtract from.
    /// </summary>
    static DamageReceiver Target(string name, float x, float z, int health = 40)
    {
        return Scene.Build(name, g => { g.transform.position = new Vector3(x, 0, z); Scene.Car(g, health); }).GetComponent<DamageReceiver>();
    }

    /// <summary>
    /// Builds a shooter with its muzzle 3 units and its aim point 30 units along its local forward
    /// axis. Only a player shooter gets an HR_PlayerHandler, and the input test relies on a shooter
    /// without one ignoring the fire inputs.
    /// </summary>
    static WeaponShooter Shooter(bool player, float refireRate = 0.25f)
    {
        var projectile = Scene.ProjectilePrefab();
        return Scene.Build("Shooter", g =>
        {
            var handler = player ? Scene.Add<HR_PlayerHandler>(g) : null;
            Scene.Add<WeaponShooter>(g, w =>
            {
                w.playerHandler = handler;
                w.projectilePrefab = projectile;
                w.refireRate = refireRate;
                w.muzzlePoint = Scene.Child(g, "Muzzle", 0, 0, 3).transform;
                w.aimPoint = Scene.Child(g, "AimPoint", 0, 0, 30).transform;
            });
        }).GetComponent<WeaponShooter>();
    }

    [Fact]
    public void SpaceFiresAtTheRefireRateAndTheShotDamagesWhatItHits()
    {
        // The target is 12 units ahead on z, past the 3-unit muzzle and short of the 30-unit aim
        // point, so a straight shot meets it.
        var target = Target("Target", 0, 12);
        var weapon = Shooter(true);
        // Holding Space on a player shooter fires, and the muzzle flash exists as a child after
        // the first frame, before the projectile has reached the target.
        Engine.Press("Space");
        Engine.Step();
        Assert.NotNull(weapon.transform.Find("MuzzleFlash(Clone)"));
        // Twelve frames after the press, one shot has landed, and the target's 40 health must have
        // dropped by 10 to 14, so the test tolerates a spread in damage.
        Engine.Step(11);
        Assert.Equal(1, Shots());
        Assert.InRange(target.health, 40 - 14, 40 - 10);
        Assert.NotNull(GameObject.Find("Impact(Clone)"));
        // With Space still held, five more frames bring a second shot. After Space is released, 30
        // further frames must add none.
        Engine.Step(5);
        Assert.Equal(2, Shots());
        Engine.Release("Space");
        Engine.Step(30);
        Assert.Equal(2, Shots());
    }

    [Fact]
    public void TheFireButtonAndTheGamepadFireThePlayersWeaponOnly()
    {
        // A fire button and a gamepad exist, but the only shooter has no player handler, so
        // neither Space nor Fire1 may fire it and the button finds no shooter to bind.
        var button = Scene.Build("FireButton", g => Scene.Add<FireWeaponButton>(g)).GetComponent<FireWeaponButton>();
        Scene.Build("Gamepad", g => Scene.Add<GameController>(g));
        Shooter(false);
        Engine.Press("Space");
        Engine.Press("Fire1");
        Engine.Step();
        Assert.Equal(0, Shots());
        Assert.Null(button.weaponShooter);

        // With only Fire1 still held, a player shooter with refire rate 10 fires exactly once
        // within two frames.
        Engine.Release("Space");
        Shooter(true, 10f);
        Engine.Step(2);
        Assert.Equal(1, Shots());
        Engine.Release("Fire1");
        // By now the button has picked up the player's shooter. Resetting its firing mechanism
        // first lets the button's manual shot go out right after the earlier one.
        button.weaponShooter.ResetFiringMechanism();
        button.FireWeaponShooter();
        Engine.Step();
        Assert.Equal(2, Shots());
    }

    [Fact]
    public void AShotThatMeetsNothingLandsAHundredUnitsAlongItsOwnLine()
    {
        // The turret is rotated 180 degrees about y, so it faces -z, and its muzzle is its own
        // transform at (7, 0, 12). No aim point is set.
        var projectile = Scene.ProjectilePrefab();
        var weapon = Scene.Build("Turret", g =>
        {
            g.transform.position = new Vector3(7, 0, 12);
            g.transform.rotation = Quaternion.Euler(0, 180, 0);
            Scene.Add<WeaponShooter>(g, w => { w.projectilePrefab = projectile; w.muzzlePoint = g.transform; });
        }).GetComponent<WeaponShooter>();
        // With nothing in the way, the impact is expected 100 units along the muzzle's forward:
        // (7, 0, 12) + 100 × (0, 0, -1) = (7, 0, -88).
        weapon.FireWeapon();
        Engine.Step(15);
        Assert.True(Vector3.Distance(new Vector3(7, 0, -88), GameObject.Find("Impact(Clone)").transform.position) < 0.01f);
    }

    /// <summary>
    /// Builds a turret at (4, 0, z) facing -z, plus a separate aim transform at the same spot also
    /// facing -z, with the muzzle 0.4 up and 1.5 forward. The tests lower activeDistance (default
    /// 15) to put the player out of range, and set aimSpeed (default 5) to 0 to freeze the turret's
    /// turning.
    /// </summary>
    static AITurret Turret(float z, float activeDistance = 15f, float aimSpeed = 5f)
    {
        var aim = Scene.Build("TurretAim", g => g.transform.rotation = Quaternion.Euler(0, 180, 0));
        var projectile = Scene.ProjectilePrefab();
        return Scene.Build("Turret", g =>
        {
            g.transform.position = aim.transform.position = new Vector3(4, 0, z);
            g.transform.rotation = Quaternion.Euler(0, 180, 0);
            Scene.Add<WeaponShooter>(g, w => { w.projectilePrefab = projectile; w.muzzlePoint = Scene.Child(g, "Muzzle", 0, 0.4f, 1.5f).transform; });
            Scene.Add<AITurret>(g, t => { t.aimTransform = aim.transform; t.activeDistance = activeDistance; t.aimSpeed = aimSpeed; });
        }).GetComponent<AITurret>();
    }

    /// <summary>
    /// A 100-health target at the origin tagged Player. The tag is what marks it as the player in
    /// the turret tests.
    /// </summary>
    static DamageReceiver Player()
    {
        var player = Target("Player", 0, 0, 100);
        player.gameObject.tag = "Player";
        return player;
    }

    [Fact]
    public void TurretAimsAtThePlayerInRangeAndFiresWithLineOfSight()
    {
        // Player at the origin and turret at (4, 0, 10) gives a distance of sqrt(16 + 100) ≈ 10.8,
        // inside the default 15. Within 60 frames the turret must turn to within 10 degrees of the
        // player, fire and do damage.
        var player = Player();
        var turret = Turret(10);
        Engine.Step(60);
        Assert.True(Shots() > 0);
        Assert.True(player.health < 100);
        Assert.True(Vector3.Angle(turret.transform.forward, player.transform.position - turret.transform.position) < 10);
    }

    [Fact]
    public void TurretHoldsFireWithoutLineOfSightOrAngle()
    {
        Player();
        // A 10×5×1 box centred at (2, 0, 5) lies across the line from the turret to the player, so
        // the turret must hold fire even though the player is in range.
        Scene.Build("Wall", g => { g.transform.position = new Vector3(2, 0, 5); Scene.Add<BoxCollider>(g, b => b.size = new Vector3(10, 5, 1)); });
        Turret(10);
        Engine.Step(60);
        Assert.Equal(0, Shots());

        // Reset starts a fresh world within the same test. The new turret is turned to face +z,
        // away from the player, and with aimSpeed 0 it cannot turn back, so it must not fire.
        Engine.Reset();
        Player();
        Turret(10, aimSpeed: 0).transform.rotation = Quaternion.identity;
        Engine.Step(30);
        Assert.Equal(0, Shots());
    }

    [Fact]
    public void TurretEasesBackOutOfRangeAndIgnoresAPlayerBehindIt()
    {
        var player = Player();
        // An active distance of 5 puts the player, about 10.8 away, out of range. Although the
        // turret is turned to face +z, it must ease back to within 20 degrees of -z within 50
        // frames and never fire.
        var turret = Turret(10, activeDistance: 5);
        turret.transform.rotation = Quaternion.identity;
        Engine.Step(50);
        Assert.True(Vector3.Angle(turret.transform.forward, -Vector3.forward) < 20);
        Assert.Equal(0, Shots());

        // The player moves to (0, 0, 20), behind the aim transform's -z facing. With the turret
        // again facing +z, its forward must stay exactly +z after 20 frames, unlike the easing
        // case above.
        player.transform.position = new Vector3(0, 0, 20);
        turret.transform.rotation = Quaternion.identity;
        Engine.Step(20);
        Assert.Equal(Vector3.forward, turret.transform.forward);
    }

    [Fact]
    public void HealthBarShowsDamageShieldBlocksItAndHealingCaps()
    {
        // The health bar prefab has a Fill child whose ImageAccessor exposes the Image whose
        // fillAmount shows health.
        var bar = Scene.Prefab("HealthBar", p => Scene.Add<ImageAccessor>(Scene.Child(p, "Fill"), a => a.image = Scene.Add<Image>(a.gameObject)));
        var car = Scene.Build("Car", g =>
        {
            Scene.Add<HR_PlayerHandler>(g);
            Scene.Car(g, 40);
            g.GetComponent<DamageReceiver>().healthBarPrefab = bar;
        }).GetComponent<DamageReceiver>();
        // After the first frame the bar exists but stays hidden until damage is taken.
        Engine.Step();
        Assert.False(car.healthBar.activeSelf);

        // 10 damage from 40 leaves 30, so the fill reads 30 / 40 = 0.75.
        car.TakeDamage(new DamageInfo { damageAmount = 10 });
        Engine.Step();
        Assert.True(car.healthBar.activeSelf);
        Assert.Equal(0.75f, car.healthMeterImage.fillAmount);

        // A SHIELD buff in the handler's buff display absorbs the whole hit, so health stays 30.
        // Healing 25 then caps at the 40 maximum instead of reaching 55.
        car.playerHandler.buffDisplay.buffs.Add(new PlayerBuff { buffType = PlayerBuff.BuffTypes.SHIELD });
        car.TakeDamage(new DamageInfo { damageAmount = 10 });
        Assert.Equal(30, car.health);
        car.GiveHealth(25);
        Assert.Equal(40, car.health);

        // With the shield cleared, invincibility alone still blocks all 50 damage.
        car.isInvincible = true;
        car.playerHandler.buffDisplay.buffs.Clear();
        car.TakeDamage(new DamageInfo { damageAmount = 50 });
        Assert.Equal(40, car.health);
    }

    /// <summary>
    /// Builds a 20-health traffic car at (3, 2, 9) with an explosion death effect and two loot
    /// entries. One has weight 0 and must never be picked; the other has weight 5, so it is the one
    /// chosen.
    /// </summary>
    static DamageReceiver TrafficCar(GameObject loot)
    {
        return Scene.Build("Traffic", g =>
        {
            g.transform.position = new Vector3(3, 2, 9);
            Scene.Car(g, 20);
            g.GetComponent<DamageReceiver>().deathspawnPrefabs.Add(Scene.Effect("Explosion"));
            Scene.Add<HR_TrafficCar>(g);
            Scene.Add<LootSpawner>(g, l => l.lootItems.AddRange(new[] { Scene.Item("None", weight: 0, spawnObject: Scene.Effect("Never")), Scene.Item("Loot", weight: 5, spawnObject: loot) }));
        }).GetComponent<DamageReceiver>();
    }

    [Fact]
    public void ATrafficCarsDeathSpawnsEffectAndLootScoresOwnedHitsAndRespawnsByDistance()
    {
        // The player handler's distance is 6. The respawned car's speed and health are checked
        // against this value and again against 70.
        var handler = Scene.Build("Player", g => Scene.Add<HR_PlayerHandler>(g, h => h.distance = 6)).GetComponent<HR_PlayerHandler>();
        var car = TrafficCar(Scene.Effect("Crate"));
        Engine.Step();
        // The score is zeroed after the first frame so only this test's kills count.
        LocalGame.playerScore = 0;

        // 25 damage kills the 20-health car, which deactivates. No score is added because the
        // damage has no owner. The explosion spawns at ground level (y 0) under the car and the
        // loot at the car's own position. For distance 6 the car respawns with maximum speed 26
        // and health 30.
        car.TakeDamage(new DamageInfo { damageAmount = 25 });
        Assert.False(car.gameObject.activeSelf);
        Assert.Equal(0f, LocalGame.playerScore);
        Assert.Equal(new Vector3(3, 0, 9), GameObject.Find("Explosion(Clone)").transform.position);
        Assert.Equal(new Vector3(3, 2, 9), GameObject.Find("Crate(Clone)").transform.position);
        Assert.Null(GameObject.Find("Never(Clone)"));
        Assert.Equal(26f, car.GetComponent<HR_TrafficCar>()._maximumSpeed);
        Assert.Equal(30, car.health);
        Assert.Equal(30, car.maxHealth);

        // At distance 70 the reactivated car dies to an owned hit, which adds 100 to the score,
        // and it respawns with maximum speed 80 and health 40.
        handler.distance = 70;
        car.gameObject.SetActive(true);
        car.TakeDamage(new DamageInfo { damageAmount = 30, owner = handler });
        Assert.Equal(100f, LocalGame.playerScore);
        Assert.Equal(80f, car.GetComponent<HR_TrafficCar>()._maximumSpeed);
        Assert.Equal(40, car.health);
    }

    [Fact]
    public void OnlyATrafficCarDiesAndADeathCanTriggerTheSlotReel()
    {
        // A plain target without HR_TrafficCar takes 15 damage against 10 health but stays active.
        var player = Target("Player", 0, 0, 10);
        player.TakeDamage(new DamageInfo { damageAmount = 15 });
        Assert.True(player.gameObject.activeSelf);

        Scene.Build("GameManager", g => Scene.Add<GameManager>(g));
        Scene.Build("Handler", g => Scene.Add<HR_PlayerHandler>(g));
        var car = TrafficCar(Scene.Effect("Crate"));
        // With spinSlotsOnDeath set, Die logs a slots license check and leaves the slots game-play
        // mode at None.
        car.spinSlotsOnDeath = true;
        Engine.Step();
        car.Die(new DamageInfo());
        Assert.Contains(Engine.Logs, l => l.Contains("Check3DSlotsLicense"));
        Assert.Equal(ZaldaLor._3DSlots.GamePlayModes.None, ZaldaLor._3DSlots.GamePlayMode);
    }

    [Fact]
    public void AutoAimPicksTheNearestTargetWithinTheAngle()
    {
        // The gun sits at the origin facing +z. Near at (1, 0, 15) is closer than Far at (0, 0,
        // 30). Aside at (6, 0, 6) is nearest, about 8.5 away, but lies 45 degrees off forward,
        // outside the aim angle.
        var aim = Scene.Build("Gun", g => { Scene.Car(g, 10); Scene.Add<WeaponAutoAim>(g); }).GetComponent<WeaponAutoAim>();
        Target("Far", 0, 30);
        var near = Target("Near", 1, 15);
        Target("Aside", 6, 6);
        Engine.Step();
        Assert.Same(near.transform, aim.NearestTarget);

        // Deactivating Near drops it from the search, so Far is picked instead; turning auto-aim
        // off then clears the target entirely.
        near.gameObject.SetActive(false);
        Engine.Step();
        Assert.Equal("Far", aim.NearestTarget.name);

        aim.useAutoAim = false;
        Engine.Step();
        Assert.Null(aim.NearestTarget);
    }

    [Fact]
    public void GenericSpawnerSpawnsAndRespawnsAfterItsDelay()
    {
        // The prefab has a Rigidbody and a LifeTime. Its spawned child, named Tiger I, is
        // kinematic after two frames and has lost its LifeTime one frame later.
        var tank = Scene.Prefab("Tank", p => { Scene.Add<Rigidbody>(p); Scene.Add<LifeTime>(p); });
        var spawner = Scene.Build("Spawner", g => Scene.Add<GenericSpawner>(g, s => { s.spawnables = new[] { tank }; s.maxStartDelay = 0; s.maxRespawnDelay = 0.5f; }));
        Engine.Step(2);
        var first = spawner.transform.Find("Tiger I");
        Assert.True(first.GetComponent<Rigidbody>().isKinematic);
        Engine.Step();
        Assert.Null(first.GetComponent<LifeTime>());

        // With maxRespawnDelay 0.5, the replacement is absent 20 frames after the destroy and
        // present by 30.
        Object.Destroy(first.gameObject);
        Engine.Step(20);
        Assert.Null(spawner.transform.Find("Tiger I"));
        Engine.Step(10);
        Assert.NotNull(spawner.transform.Find("Tiger I"));

        // After the spawnables are swapped to a Crate prefab, the replacement child is still
        // looked up as Tiger I, so the spawned name does not follow the prefab's name.
        var crate = Scene.Prefab("Crate", p => { });
        spawner.GetComponent<GenericSpawner>().spawnables = new[] { crate };
        Object.Destroy(spawner.transform.Find("Tiger I").gameObject);
        Engine.Step(30);
        Object.Destroy(spawner.transform.Find("Tiger I").gameObject);
        Engine.Step(30);
        Assert.NotNull(spawner.transform.Find("Tiger I"));
    }

    [Fact]
    public void ItemSpawnersUseTheirTaggedPointsAndPickupsBecomeTriggers()
    {
        // The pickup prefab has a SphereCollider so the turret spawner's item can be checked for a
        // trigger collider.
        var pickup = Scene.Prefab("Pickup", p => { Scene.Add<SphereCollider>(p); Scene.Add<InventoryItemPickup>(p); }).GetComponent<InventoryItemPickup>();
        ISpawns[] spawners = null;
        Scene.Build("Spawners", g => spawners = new ISpawns[] { Scene.Add<SpawnAirstrike>(g), Scene.Add<SpawnMinenuke>(g), Scene.Add<SpawnTurret>(g) });
        var tags = new[] { "SpawnPointAir", "SpawnPointMinenuke", "SpawnPointTurret" };
        // Each spawner finds its point by tag. For i = 0, 1 and 2 the points sit at (0, 0, 5),
        // (10, 0, 5) and (20, 0, 5), and each spawned item must land on its point.
        for (int i = 0; i < 3; i++)
        {
            Scene.Build(tags[i], g => { g.tag = tags[i]; g.transform.position = new Vector3(i * 10, 0, 5); });
            spawners[i].itemType = pickup;
            spawners[i].CreateSpawn();
            Assert.Equal(new Vector3(i * 10, 0, 5), spawners[i].itemSpawned.transform.position);
        }
        // One frame later the turret spawner's pickup collider has become a trigger.
        Engine.Step();
        Assert.True(spawners[2].itemSpawned.GetComponent<Collider>().isTrigger);

        // SpawnStatUp reuses an itemSpawned set beforehand, and CreateSpawn re-enables its
        // disabled capsule collider.
        var statUp = Scene.Build("StatUp", g => Scene.Add<SpawnStatUp>(g)).GetComponent<SpawnStatUp>();
        statUp.itemSpawned = Scene.Build("Area", g => Scene.Add<CapsuleCollider>(g, c => c.enabled = false));
        statUp.CreateSpawn();
        Assert.True(statUp.itemSpawned.GetComponent<CapsuleCollider>().enabled);
    }
}
