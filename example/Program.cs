// The start: plays the engine's part. It builds the boot scene, logs in as the guest, steps frames
// until the game has started, then lets a turret fire on the player's car and the player fire on a
// traffic car until it dies, and prints what happened. No game logic of its own.
using System;
using System.Linq;
using Combu;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each report line gets a "== " prefix, which sets it apart from any other console output.
    /// </summary>
    static void Say(string line) { Console.WriteLine("== " + line); }

    public static int Main()
    {
        Engine.Reset();
        // The in-memory platform knows only the accounts seeded here, so the guest login depends
        // on this account existing.
        CombuManager.SeedAccount("Guest", "guest");
        var boot = Scene.BuildBoot();
        // One frame passes before the login, at the point where a loaded scene's Start methods,
        // such as CombuManager's, would have run.
        Engine.Step();

        boot.userManager.LogInGuestPlayer();
        // The loop allows at most 50 frames. A UnityEngine.Object tests false while it is null or
        // destroyed, so the loop ends as soon as a player vehicle has registered.
        for (int i = 0; i < 50 && !LocalGame.localPlayer; i++) Engine.Step();
        // Exit code 1 marks a failed run.
        if (!LocalGame.localPlayer) { Say("the game did not start"); return 1; }

        Say("signed in as " + CombuManager.localUser.userName + ", guest: " + boot.userManager.PlayerIsGuest() + ", new game: " + LocalGame.playerManager.isNewGame);
        Say("unlocked cars: " + string.Join(", ", HR_PlayerCars.Instance.cars.Where(c => c.unlocked).Select(c => c.vehicleName)));
        Say("driving: " + LocalGame.localPlayer.Name);
        var inventory = CharacterInventory.instance;
        Say("inventory: " + string.Join(", ", inventory.itemsInInventory.Select(e => inventory.GetInventoryItemDefinition(e.inventoryItemIndex).itemName + " x" + e.stackSize)));

        var player = LocalGame.localPlayer.GetComponent<DamageReceiver>();
        LocalGame.localPlayer.GetComponent<HR_PlayerHandler>().distance = 8;
        var projectile = Scene.ProjectilePrefab();
        // Each pickup spawned from this prefab carries the boot airstrike definition, so it is
        // listed as "Airstrike".
        var loot = Scene.Prefab("AirstrikePickup", p => { Scene.Add<BoxCollider>(p); Scene.Add<InventoryItemPickup>(p, i => i.itemDefinition = boot.airstrike); });
        // The traffic car sits 12 units ahead with 40 health. It spawns an Explosion when it dies
        // and has one loot entry with weight 1 that drops the airstrike pickup.
        var traffic = Scene.Build("TrafficCar", g =>
        {
            g.transform.position = new Vector3(0, 0, 12);
            Scene.Car(g, 40);
            g.GetComponent<DamageReceiver>().deathspawnPrefabs.Add(Scene.Effect("Explosion"));
            Scene.Add<HR_TrafficCar>(g);
            Scene.Add<LootSpawner>(g, l => l.lootItems.Add(Scene.Item("Airstrike loot", true, 1, loot)));
        });
        var aim = Scene.Build("TurretAim", g => g.transform.position = new Vector3(5, 0, 14));
        Scene.Build("Turret", g =>
        {
            g.transform.position = new Vector3(5, 0, 14);
            g.transform.rotation = Quaternion.Euler(0, 180, 0);
            // The aim object shares the turret's position and its 180 degree yaw.
            aim.transform.rotation = g.transform.rotation;
            // The muzzle sits 0.5 up and 1.5 forward of the turret, with a refire rate of 1.
            Scene.Add<WeaponShooter>(g, w => { w.projectilePrefab = projectile; w.refireRate = 1f; w.muzzlePoint = Scene.Child(g, "Muzzle", 0, 0.5f, 1.5f).transform; });
            Scene.Add<AITurret>(g, t => t.aimTransform = aim.transform);
        });

        Say("the turret takes aim at the player's car");
        for (int i = 0; i < 150; i++) Engine.Step();
        Say("player health: " + player.health + " of " + player.maxHealth);

        Say("the player fires on the traffic car (Space held)");
        Engine.Press("Space");
        // Space stays held until the traffic car goes inactive or 300 frames pass, whichever comes
        // first.
        for (int i = 0; i < 300 && traffic.activeSelf; i++) Engine.Step();
        Engine.Release("Space");
        // Five more frames run after the release, so that what the last shots started can play out
        // before the report.
        Engine.Step(5);

        Say("traffic car destroyed: " + !traffic.activeSelf + ", respawns with health " + traffic.GetComponent<DamageReceiver>().health + " and top speed " + traffic.GetComponent<HR_TrafficCar>()._maximumSpeed);
        Say("score: " + LocalGame.playerScore);
        Say("loot on the road: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<InventoryItemPickup>().Select(p => p.itemDefinition.itemName)));
        Say("player health: " + player.health + " of " + player.maxHealth);
        // Exit code 0 only when the traffic car ended inactive.
        return traffic.activeSelf ? 1 : 0;
    }
}
