using System.Collections;
using UnityEngine;

/// <summary>
/// Scene-side configuration holder; the core calls its public methods by name with SendMessage, so
/// renaming any of them silently breaks that link.
/// </summary>
public class _3DSlotsWrapper : MonoBehaviour
{
	public static _3DSlotsWrapper Instance;

	// 3DSlots.
	[Header("3DSlots License")]
	public string licenseID;
	[Space(5)]
	public bool useExternalRNG = false;
	[Space(5)]
	public GameObject fadeCanvasPrefab;
	public GameObject casinoGamePrefab;
	public GameObject actionCanvasPrefab;
	public GameObject demoObjectsPrefab;
	[Space(5)]
	public GameObject gameManagerPrefab;
	[Space(5)]
	public GameObject sceneCamera;
	public GameObject actionPlayerPrefab;
	[HideInInspector]
	public GameObject actionPlayerObject;
	public GameObject playerSpawnpoints;
	public GameObject[] enemyPrefabs;
	public GameObject enemySpawnpoints;
	public GameObject mobileControls { get; private set; }
	[HideInInspector]
	public GameManager gameManager;
	[HideInInspector]
	public GameObject demoObjectsInstance;
	[HideInInspector]
	public GameObject LDSlots;

	[Header("3DSlots Engine Settings")]
	public ZaldaLor._3DSlots.GamePlayModes startMode = ZaldaLor._3DSlots.GamePlayModes.Action;
	public bool useMultiDisplay = true;
	[Header("3DSLots Game Setting")]
	public bool playDemoOnStartup = true;
	[Range(0, 10)]
	public float demoRestartTime = 3;

	[Header("Player Spawning")]
	public string actionPlayerName = "_Player_Local";
	[Header("Enemy Spawning")]
	public bool spawnEnemies = true;
	public float startupSpawnDelay = 0.25f;
	public float enemyRespawnTime = 5.0f;

	void Awake()
	{
		// Same first-wins singleton rule as the core; a duplicate destroys its own GameObject.
		if (!Instance) { Instance = this; }
		else { Destroy(this.gameObject); }
	}

	void Start()
	{
		// Extra displays are only used in Hybrid mode with multi-display enabled.
		if (startMode == ZaldaLor._3DSlots.GamePlayModes.Hybrid && useMultiDisplay)
		{
			InitializeMultiDisplay();
		}
		Initialize(playDemoOnStartup);
	}

	public void InitializeMultiDisplay()
	{
		// Set second display active, if there is one.
		if (Display.displays.Length > 1)
		{
			// Activates the second display before the first; on a single-display system only the
			// first is activated.
			Display.displays[1].Activate();
		}
		// Set first display active.
		Display.displays[0].Activate();
	}

	#region Initialization.

	/// <summary>
	/// Initialize 3DSlots.  
	/// </summary>
	/// <param name="useDemoPlay">Determines if 3DSlots will initialize into Demo Play or Action/Slots .</param>
	public void Initialize(bool useDemoPlay)
	{

		// Instantiate fade canvas.
		Instantiate(fadeCanvasPrefab, transform.root);

		// Start demo play.
		if (useDemoPlay)
		{
			StartDemo();
		}

		// Else start with Action/Slots Setup
		else
		{
			// Instantiate fade canvas.
			Instantiate(fadeCanvasPrefab, transform.root);

			// Destroy any leftover demo game references.
			Destroy(demoObjectsInstance);

			// Setup the backend object in the scene.
			LDSlots = new GameObject();
			LDSlots.name = "_3DSlots";
			LDSlots.AddComponent<ZaldaLor._3DSlots>();
			ZaldaLor._3DSlots.SetLicenseID(licenseID);

			// Assign self to core.
			ZaldaLor._3DSlots.Wrapper = this.gameObject;

			// Startup game manager.
			// If we are in hybrid mode, we are going to let the user startup their own game manager so that they can
			// adjust to two-rigged controls.
			if (startMode != ZaldaLor._3DSlots.GamePlayModes.Hybrid)
			{
				// In Hybrid mode no GameManager is created here, so isGameManagerInitialized stays
				// false until ReportGameManagerStatus or GameManagerInitialized is called
				// elsewhere.
				gameManager = Instantiate(gameManagerPrefab).GetComponent<GameManager>();
				gameManager.name = "_GameManager";
				gameManager.gameObject.SetActive(true);
				// Tell 3DSlots that the GameManager has been instantiated.
				ZaldaLor._3DSlots.GameManagerInitialized(true);
			}

			if (startMode != ZaldaLor._3DSlots.GamePlayModes.Hybrid)
			{
				// Instantiate action UI.
				InstantiateActionCanvas();
			}

			// Pass wrapper variables to core.
			ZaldaLor._3DSlots.StartupSpawnDelay = startupSpawnDelay;
			ZaldaLor._3DSlots.EnemyRespawnTime = enemyRespawnTime;
			ZaldaLor._3DSlots.UseExternalRNG = useExternalRNG;

			// Initialize actor spawning.
			ZaldaLor._3DSlots.SpawnEnemies = spawnEnemies;
			// The arrays are only sized here; they are filled later by the core's Start through
			// InitializeEnemySpawnpoints and InitializePlayerSpawnpoints.
			if (enemySpawnpoints)
			{
				ZaldaLor._3DSlots.EnemySpawnpoints = new Transform[enemySpawnpoints.transform.childCount];
			}
			if (playerSpawnpoints)
			{
				ZaldaLor._3DSlots.PlayerSpawnpoints = new Transform[playerSpawnpoints.transform.childCount];
			}

			// Take 3DSlots out of None mode.
			ZaldaLor._3DSlots.SetGameplayMode(startMode);

		}
	}

	#endregion

	#region Demo Play

	public void StartDemo()
	{
		StartCoroutine(StartDemoPlay());
	}

	public void RestartDemo(float delay)
	{
		StartCoroutine(StartDemoPlay(delay));
	}

	IEnumerator StartDemoPlay(float delay = 0)
	{
		// A delay of 0 still waits for the next frame before the demo starts.
		yield return new WaitForSeconds(delay);
		StartDemoGame();
	}

	// Prepare the environment to start Demo Play gameplay.
	public void StartDemoGame()
	{
		// Destroy Action instance.
		Destroy(ZaldaLor._3DSlots.ActionPlayerObject);
		// Destroy LD_3DSlots object in scene if one exists.
		Destroy(LDSlots);
		// Check to see if GameManager perists from scene to scene and then clear the reference.
		if (LocalGame.gameManager != null) { LocalGame.gameManager = null; }

		// Destroy last demo scene instance.
		Destroy(demoObjectsInstance);
		// Instantiate the demo objects and the casino game.
		demoObjectsInstance = Instantiate(demoObjectsPrefab);
		demoObjectsInstance.SetActive(true);
		// Assign the casino game instance to GameManager.
		AssignCasinoGame();
	}

	#endregion
	/// <summary>
	/// Assign action HUD objects to the manager.
	/// </summary>
	public void SetActionHUD(object[] aParams)
	{
		// Requires gameManager to be set, which only happens in Initialize for non-Hybrid modes.
		gameManager.BroadcastMessage("SetActionHUD", aParams, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Instatiate action HUD instance in scene.
	/// </summary>
	public void InstantiateActionCanvas()
	{
		ZaldaLor._3DSlots.ActionCanvas = Instantiate(actionCanvasPrefab);
	}

	public void InstantiateSlotsCanvas()
	{
		ZaldaLor._3DSlots.SlotsCanvas = Instantiate(casinoGamePrefab);
	}

	/// <summary>
	/// Assign scene camera reference.
	/// </summary>
	public void InstantiateSceneCamera()
	{
		ZaldaLor._3DSlots.SceneCamera = sceneCamera;
	}

	/// <summary>
	/// Instantiate a player object (if one isn't already) and attach a camera.
	/// </summary>
	public void InstantiatePlayerObject()
	{
		// If casino game is not assigned to GameManager, assign it.
		if (!LocalGame.gameManager.casinoGame) { AssignCasinoGame(); }
		// If we don't have any player spawnpoints, leave.
		if (!playerSpawnpoints) { return; }
		// If we already have a player object, destroy it.
		if (actionPlayerObject != null) { Destroy(actionPlayerObject); }
		// Instantiate a new player at a random spawn point.
		int spawnpointIndex = Random.Range(0, ZaldaLor._3DSlots.PlayerSpawnpoints.Length);
		Vector3 position = ZaldaLor._3DSlots.PlayerSpawnpoints[spawnpointIndex].position;
		Quaternion rotation = ZaldaLor._3DSlots.PlayerSpawnpoints[spawnpointIndex].rotation;
		actionPlayerObject = Instantiate(actionPlayerPrefab, position, rotation);
		// Name player object.
		actionPlayerObject.name = actionPlayerName;
		// The core holds the same object, so either side destroying it clears both references to
		// Unity-null.
		ZaldaLor._3DSlots.ActionPlayerObject = actionPlayerObject;
	}

	/// <summary>
	/// Instantiates a new slot machine instance and assigns it to LocalGame.
	/// </summary>
	public void AssignCasinoGame()
	{
		// A parent of null places the casino game at the scene root.
		LocalGame.gameManager.casinoGame = Instantiate(casinoGamePrefab, null);
		LocalGame.gameManager.casinoGame.name = casinoGamePrefab.name;
	}

	/// <summary>
	/// Assigns player spawn points to system transform aray.
	/// </summary>
	public void InitializePlayerSpawnpoints()
	{
		if (!playerSpawnpoints) { return; }
		int index = 0;
		// Children are visited in hierarchy order; the array was sized from childCount, so
		// children added after Initialize would overflow it.
		foreach (Transform spawner in playerSpawnpoints.transform)
		{
			ZaldaLor._3DSlots.PlayerSpawnpoints[index] = spawner;
			index++;
		}
	}

	/// <summary>
	/// Assigns enemy prefab references.
	/// </summary>
	public void InitializeEnemyPrefabs()
	{
		ZaldaLor._3DSlots.EnemyPrefabs = enemyPrefabs;
	}

	/// <summary>
	/// Assigns enemy spawn points to system transform aray.
	/// </summary>
	public void InitializeEnemySpawnpoints()
	{
		if (!enemySpawnpoints) { return; }
		int index = 0;
		// Same ordering and size rule as the player spawnpoints; the enemy index later matches the
		// EnemyActors slot.
		foreach (Transform spawner in enemySpawnpoints.transform)
		{
			ZaldaLor._3DSlots.EnemySpawnpoints[index] = spawner;
			index++;
		}
	}

	/// <summary>
	/// Lets 3DSlots know if the GameManager object has been instantiated in the scene.
	/// </summary>
	public void ReportGameManagerStatus()
	{
		if (LocalGame.gameManager == null)
		{
			ZaldaLor._3DSlots.GameManagerInitialized(false);
		}
		else
		{
			ZaldaLor._3DSlots.GameManagerInitialized(true);
		}
	}
}
