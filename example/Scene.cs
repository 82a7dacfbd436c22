// The host's side of the start and the tests: it builds in code what the game's scene and prefab
// files would hold (objects, components and their Inspector values). No game logic.
using System;
using System.Linq;
using System.Reflection;
using Combu;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the objects that the start and the tests need.
/// </summary>
public static class Scene
{
    /// <summary>A scene object: built inactive, then activated, as a scene loads.</summary>
    public static GameObject Build(string name, Action<GameObject> setup, Transform parent = null)
    {
        var g = new GameObject(name);
        // Unity defers Awake on components of an inactive object until activation, so setup can
        // fill in fields before the components' Awake sees them.
        g.SetActive(false);
        // Passing false keeps the object's local values instead of preserving its world position.
        if (parent) g.transform.SetParent(parent, false);
        setup(g);
        g.SetActive(true);
        return g;
    }

    public static GameObject Prefab(string name, Action<GameObject> setup)
    {
        // Unlike Build, the object comes from Engine.Prefab and is never activated here.
        var p = Engine.Prefab(name);
        setup(p);
        return p;
    }

    public static GameObject Child(GameObject parent, string name, float x = 0, float y = 0, float z = 0)
    {
        var c = new GameObject(name);
        // Passing false makes x, y and z an offset in the parent's local space. For example, (0,
        // 0, 3) means 3 units along the parent's forward axis.
        c.transform.SetParent(parent.transform, false);
        c.transform.localPosition = new Vector3(x, y, z);
        return c;
    }

    public static T Add<T>(GameObject g, Action<T> setup = null) where T : Component
    {
        var c = g.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    /// <summary>Sets a private [SerializeField] field, as the Inspector does.</summary>
    public static void Set(object target, string field, object value)
    {
        // GetField returns null for an unknown name, so a misspelled field throws a
        // NullReferenceException here. Get<T> does the same, and its cast also throws when the
        // field's type does not match T.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    public static T Get<T>(object target, string field)
    {
        return (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    /// <summary>Gives each empty UI or GameObject field of the component a child object of its own.</summary>
    public static void Wire(Component c)
    {
        foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Only public or [SerializeField] fields are touched, and any field already holding a
            // value is kept. Reflection returns a plain object, so this null test is the C#
            // reference check, not Unity's overloaded one.
            if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null) continue;
            var t = f.FieldType;
            // GameObject fields get a bare child named after the field. UnityEngine.UI types,
            // Canvas and TextMeshProUGUI get a child carrying that component. For example,
            // LeaderboardEntry.topMarker becomes a child "topMarker" with an Image. Fields of any
            // other type stay null.
            if (t == typeof(GameObject)) f.SetValue(c, Child(c.gameObject, f.Name));
            else if (t.Namespace == "UnityEngine.UI" || t == typeof(Canvas) || t == typeof(TextMeshProUGUI))
                f.SetValue(c, Child(c.gameObject, f.Name).AddComponent(t));
        }
    }

    public static InventoryItemDefinition Item(string name, bool stackable = false, int weight = 0, GameObject spawnObject = null)
    {
        var item = ScriptableObject.CreateInstance<InventoryItemDefinition>();
        // The asset name and the display name are both set to the given name.
        item.name = item.itemName = name;
        item.isStackable = stackable;
        item.spawnChanceWeight = weight;
        item.spawnObject = spawnObject;
        return item;
    }

    public static GameObject Effect(string name, float lifetime = 1f)
    {
        // An effect prefab only carries a LifeTime with the given value, 1 by default.
        return Prefab(name, p => Add<LifeTime>(p, l => l.Lifetime = lifetime));
    }

    /// <summary>A projectile that hits what its ray meets, with flash, impact and sound.</summary>
    public static GameObject ProjectilePrefab()
    {
        // OneShotAudio requires an AudioSource, so Unity adds one and GetComponent finds it. The
        // clip is 4410 mono samples at 44100 Hz, which is 0.1 seconds.
        var sound = Prefab("Gunshot", p => Add<OneShotAudio>(p).GetComponent<AudioSource>().clip = AudioClip.Create("gunshot", 4410, 1, 44100, false));
        return Prefab("Projectile", p => Add<Projectile>(p, pr =>
        {
            pr.audioEffect = sound.GetComponent<OneShotAudio>();
            pr.muzzleFlashPrefab = Effect("MuzzleFlash", 0.1f);
            pr.stoneImpactPrefab = Effect("Impact");
            // ~0 sets every bit, so the mask covers every layer.
            pr.layerMask = ~0;
            pr.tracerSpeed = 0.8f;
        }));
    }

    /// <summary>A car with a damage receiver and a box collider, 2 x 1 x 4.</summary>
    public static void Car(GameObject g, int health)
    {
        // The box is 2 wide, 1 high and 4 long along local z.
        Add<BoxCollider>(g, b => b.size = new Vector3(2, 1, 4));
        Add<DamageReceiver>(g, d => d.health = health);
    }

    /// <summary>The player's car prefab: controller, handler, a forward weapon and a damage receiver.</summary>
    public static GameObject PlayerCarPrefab(string name, GameObject projectile)
    {
        return Prefab(name, p =>
        {
            p.tag = "Player";
            Add<RCC_CarControllerV3>(p);
            // The handler is kept so that the weapon below can point at it.
            var handler = Add<HR_PlayerHandler>(p);
            Add<PlayerVehicle>(p, v => v.Name = name);
            Car(p, 100);
            Add<WeaponShooter>(p, w =>
            {
                w.playerHandler = handler;
                w.projectilePrefab = projectile;
                // The muzzle sits 3 units ahead of the car and the aim point 30 units ahead, both
                // on local z.
                w.muzzlePoint = Child(p, "Muzzle", 0, 0, 3).transform;
                w.aimPoint = Child(p, "AimPoint", 0, 0, 30).transform;
            });
        });
    }

    /// <summary>The boot scene: platform, texts, dialogs, UI manager with its prefabs, user manager with its screens, the car kit.</summary>
    public static Boot BuildBoot()
    {
        // Fields of this holder are filled in as the objects are built, so callers can reach the
        // managers and item definitions afterwards.
        var boot = new Boot();
        Build("Combu", g => Add<CombuManager>(g));
        Build("Localization", g => Add<LocalizationManager>(g));
        // Wire gives the dialog prefab its text and button children, which Show writes to.
        var dialog = Prefab("MessageDialog", p => Wire(Add<MessageDialog>(p)));
        Build("MessageDialogs", g => Add<MessageDialogManager>(g, m => m.messageDialogPrefab = dialog));

        boot.hull = Item("Hull"); boot.turret = Item("Turret");
        // Only the airstrike and mininuke definitions are stackable.
        boot.airstrike = Item("Airstrike", true); boot.mininuke = Item("Mininuke", true);
        var template = ScriptableObject.CreateInstance<PlayerCharacterDefinition>();
        var playerManager = Prefab("PlayerManager", p =>
        {
            Add<PlayerManager>(p);
            Add<PlayerCharacter>(p, c => c.newPlayerTemplate = template);
            Add<CharacterInventory>(p, i =>
            {
                i.inventoryItems.AddRange(new[] { boot.hull, boot.turret, boot.airstrike, boot.mininuke });
                i.defaultHull = boot.hull; i.defaultTurret = boot.turret;
                // New characters start with 2 airstrikes and 1 mininuke.
                i.airstrike = boot.airstrike; i.defaultAirStrikes = 2;
                i.mininuke = boot.mininuke; i.defaultMininukes = 1;
            });
        });
        // The main menu's canvas sits on the same prefab object.
        var mainMenu = Prefab("MainMenu", p => Add<MainMenu>(p, m => m.MainMenuCanvas = Add<Canvas>(p)));
        // The UIManager reference is stored during setup, before activation runs its Awake.
        Build("UIManager", g => boot.uiManager = Add<UIManager>(g, u =>
        {
            u.playerManagerPrefab = playerManager;
            u.sceneLoaderPrefab = Prefab("SceneLoader", p => { });
            u.mainMenuPrefab = mainMenu;
            u.adCanvasPrefab = Prefab("AdCanvas", p => Add<Canvas>(p));
            u.iapCanvasPrefab = Prefab("IAPCanvas", p => Add<Canvas>(p));
            u.privacyCanvasPrefab = Prefab("PrivacyCanvas", p => Add<Canvas>(p));
            // The fallback camera lives on a child of the UIManager object.
            u.uiFallbackCamera = Add<Camera>(Child(g, "FallbackCamera"));
        }));

        Build("UserManager", g => boot.userManager = Add<UserManager>(g, u =>
        {
            u.LeaderboardEntryStamp = Prefab("LeaderboardEntry", p =>
            {
                // Adding a RectTransform in Unity replaces the object's plain Transform.
                Add<RectTransform>(p);
                // Wire runs first because topMarker is only created by it, and the marker is then
                // hidden.
                Add<LeaderboardEntry>(p, e => { Wire(e); e.topMarker.enabled = false; });
            });
            var panel = Child(g, "LeaderboardPanel");
            // The leaderboard panel is 600 by 700.
            Add<RectTransform>(panel).sizeDelta = new Vector2(600, 700);
            u.leaderboardEntryContainer = Child(panel, "Entries");
            u.leaderboardId = "1";
            // Wire must run before the next line, so that each of the four canvases holds an
            // object before it is disabled. This keeps every account screen hidden at start.
            Wire(u);
            foreach (var canvas in new[] { u.LoginCanvas, u.RegisterCanvas, u.AccountCanvas, u.ResetPasswordCanvas }) canvas.enabled = false;
        }));

        var projectile = ProjectilePrefab();
        HR_PlayerCars.Instance = ScriptableObject.CreateInstance<HR_PlayerCars>();
        // Five cars, "Car 1" to "Car 5", share one projectile prefab. Unlocked is false for each
        // until something sets it.
        HR_PlayerCars.Instance.cars = Enumerable.Range(1, 5)
            .Select(i => new HR_PlayerCars.Cars { vehicleName = "Car " + i, playerCar = PlayerCarPrefab("Car " + i, projectile) }).ToArray();
        Build("MainMenuCars", g => Add<HR_MainMenuHandler>(g, m => m.carSpawnLocation = Child(g, "SpawnPoint").transform));
        return boot;
    }
}

/// <summary>
/// A plain holder that BuildBoot fills in for the start and the tests.
/// </summary>
public class Boot
{
    public UIManager uiManager;
    public UserManager userManager;
    public InventoryItemDefinition hull, turret, airstrike, mininuke;
}
