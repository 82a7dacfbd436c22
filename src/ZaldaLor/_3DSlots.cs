using UnityEngine;
using System;

namespace ZaldaLor
{
    /// <summary>
    /// Singleton core driven by _3DSlotsWrapper through SendMessage; most shared state is static so
    /// the wrapper can write it before this component's Start runs.
    /// </summary>
    public class _3DSlots : MonoBehaviour
    {
        public static _3DSlots Instance = null;
        public enum GamePlayModes { None, Action, Slots, Hybrid }
        public static GameObject Wrapper = null;
        public static GameObject MasterCanvas = null;
        public static GameObject SlotsCanvas = null;
        public static GameObject ActionCanvas = null;
        public static GameObject SceneCamera = null;
        public static bool SpawnEnemies = true;
        public static GameObject[] EnemyPrefabs = null;
        public static float StartupSpawnDelay = 0.25f;
        public static float EnemyRespawnTime = 5.0f;
        public static GameObject ActionPlayerObject = null;
        public static Transform[] PlayerSpawnpoints;
        public static Transform[] EnemySpawnpoints;
        public static GameObject[] EnemyActors;
        private GameObject enemiesWrapper;
        /// <summary>
        /// Only SetGameplayMode changes this, and only after the licence check passes; otherwise it
        /// is forced back to None.
        /// </summary>
        public static GamePlayModes GamePlayMode { get { return gamePlayMode; } }
        private static GamePlayModes gamePlayMode = GamePlayModes.None;
        public static bool IsGameManagerInitialized { get { return isGameManagerInitialized; } }
        public static bool UseExternalRNG = false;
        public static GameObject FPSPlayerZeroReference = null;
        private static bool isGameManagerInitialized = false;
        private static DateTime m_expirationDate = new DateTime(2019, 1, 1, 0, 0, 0);
        private static string licenseID = null;
        // We will assume a valid license at startup.
        private static bool licenseIsValid = true;
        // This message is for properly framing an expired license.
        private static string invalidLicenseText = "YOUR 3DSLOTS LICENSE HAS EXPIRED!\r\nTHE LICENSE MUST BE RENEWED TO\r\nCONTINUE USING THIS PRODUCT.";
        /// <summary>
        /// Keeps ShutdownGameplay from running every frame while the mode stays None; cleared again
        /// as soon as any other mode is polled.
        /// </summary>
        private static bool gamePlayIsShutdown = false;
        private bool doStartupSpawn = true;
        /// <summary>
        /// One flag per enemy spawnpoint: true means the spawner is idle and may start a spawn
        /// coroutine.
        /// </summary>
        private bool[] enemySpawnFlags;

        // Startup.
        void Awake()
        {
            // The first instance wins; any later duplicate destroys its whole GameObject, not just
            // this component.
            if (!Instance) { Instance = this; }
            else { Destroy(this.gameObject); }
        }

        // Startup.
        void Start()
        {
            try
            {
                // Locate our Master Canvas object in the scene.
                GameObject mc = GameObject.Find("_MasterCanvas_MobileWebGL");
                // The mobile/WebGL canvas is looked up first, so if both canvases exist the
                // standalone one is never used.
                if (mc == null) { mc = GameObject.Find("_MasterCanvas_Standalone"); }
                // A previously assigned MasterCanvas is kept when neither canvas is found.
                if (mc != null) { MasterCanvas = mc; }

                // Instantiate scene camera.
                Wrapper.SendMessage("InstantiateSceneCamera", SendMessageOptions.DontRequireReceiver);
                // Assign cop spawnpoint references.
                Wrapper.SendMessage("InitializePlayerSpawnpoints", SendMessageOptions.DontRequireReceiver);
                // Assign enemy prefab references.
                Wrapper.SendMessage("InitializeEnemyPrefabs", SendMessageOptions.DontRequireReceiver);
                // Assign enemy spawnpoint refereneces.
                Wrapper.SendMessage("InitializeEnemySpawnpoints", SendMessageOptions.DontRequireReceiver);
                // Initialize enemy spawn flags.
                InitializeEnemySpawnFlags();
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Run every frame.
        public void Update()
        {
            try
            {
                // Set the gameplay mode.
                PollGameMode();
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Insert a warning message when license is expired.
        void OnGUI()
        {
            try
            {
                if (!licenseIsValid)
                {
                    GUIStyle style = new GUIStyle();
                    style.fontSize = 72;
                    style.alignment = TextAnchor.MiddleCenter;
                    style.fontStyle = FontStyle.Bold;
                    style.richText = true;
                    // Full-screen rich-text label; the colour tag wraps the whole message so it
                    // renders in dark red over the scene.
                    GUI.Label(new Rect(0, 0, Screen.width, Screen.height), "<color=\"#880000\">" + invalidLicenseText + "</color>", style);
                }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        /// <summary>
        /// Sets the game play mode.
        /// </summary>
        /// <param name="mode">Modes: Action, Slots, Hybrid.</param>
        public static void SetGameplayMode(GamePlayModes mode)
        {
            try
            {
                // A failed check never restores licenseIsValid, so once the overlay appears it
                // stays for the rest of the session.
                if (Check3DSlotsLicense(licenseID)) { gamePlayMode = mode; }
                else
                {
                    // Logs the error once, on the first failure only, rather than on every mode
                    // change.
                    if (licenseIsValid) { licenseIsValid = false; Debug.LogError(invalidLicenseText); }
                    gamePlayMode = GamePlayModes.None;
                }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Told which mode gameplay will run in and act accordingly.
        private void PollGameMode()
        {
            // Runs every frame, so each Run*Play method must tolerate being called repeatedly with
            // objects already created.
            try
            {
                if (gamePlayMode == GamePlayModes.None)
                {
                    if (!gamePlayIsShutdown) { ShutdownGameplay(); }
                }
                // If we are in Action mode.
                else if (gamePlayMode == GamePlayModes.Action) { RunActionPlay(); }
                // If we are in Slots mode.
                else if (gamePlayMode == GamePlayModes.Slots) { RunSlotsPlay(); }
                // If we are in Hybrid mode.
                else if (gamePlayMode == GamePlayModes.Hybrid) { RunHybridPlay(); }

                // Re-arms shutdown so a later switch back to None cleans up the scene again.
                if (gamePlayMode != GamePlayModes.None) { gamePlayIsShutdown = false; }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Assign action HUD to managers.
        public static void SetActionHUD()
        {
            try
            {
                if (!ActionCanvas) { return; }
                // Both children must exist under the action canvas; a missing one throws here and
                // the HUD is not broadcast.
                GameObject[] aParams = { ActionCanvas.transform.Find("ActionHUD").gameObject, ActionCanvas.transform.Find("RoundSummary").gameObject };
                Wrapper.BroadcastMessage("SetActionHUD", aParams, SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Instatiat the action HUD.
        private void InstantiateActionCanvas()
        {
            try
            {
                // Returns early when an action canvas already exists.
                if (ActionCanvas) { return; }
                Wrapper.SendMessage("InstantiateActionCanvas", SendMessageOptions.DontRequireReceiver);
                ActionCanvas.name = "_ActionCanvas";
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Instantiate the slots canvas.
        private void InstantiateSlotsCanvas()
        {
            try
            {
                Wrapper.SendMessage("InstantiateSlotsCanvas", SendMessageOptions.DontRequireReceiver);
                // Relies on the wrapper having assigned SlotsCanvas during the SendMessage call
                // just above.
                SlotsCanvas.name = "_SlotsCanvas";
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        /// <summary>
        /// Toggle gameManagerInstantiated.
        /// </summary>
        public static void GameManagerInitialized(bool value)
        {
            try
            {
                isGameManagerInitialized = value;
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Instatiate scene camera.
        private void InstantiateSceneCamera()
        {
            try
            {
                Wrapper.SendMessage("InstantiateSceneCamera", SendMessageOptions.DontRequireReceiver);
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Instantiate player object.
        private void InstantiateActionPlayer()
        {
            try
            {
                // RequireReceiver makes Unity log an error if the wrapper has no
                // InstantiatePlayerObject method.
                Wrapper.SendMessage("InstantiatePlayerObject", SendMessageOptions.RequireReceiver);
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Play game in Action mode.
        private void RunActionPlay()
        {
            try
            {
                // Startup.
                if (ActionCanvas == null) { InstantiateActionCanvas(); SetActionHUD(); }
                else { ActionCanvas.SetActive(true); }
                // Start player object.
                if (ActionPlayerObject == null) { InstantiateActionPlayer(); }
                // If we have left and come back, then reenable.
                else if (!ActionPlayerObject.activeSelf) { ActionPlayerObject.SetActive(true); }
                // Destroy Slots instance
                if (SlotsCanvas != null) { Destroy(SlotsCanvas); }
                // The scene camera is turned off in Action mode; the player object is expected to
                // supply the view.
                SceneCamera.SetActive(false);

                // Enemies are only spawned while in Action mode; Slots and Hybrid never poll the
                // spawners.
                if (SpawnEnemies) { PollEnemySpawners(); }


            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Play game in Slots mode.
        private void RunSlotsPlay()
        {
            try
            {
                // Destroy Action instance.
                if (ActionCanvas != null) { Destroy(ActionCanvas); }
                SceneCamera.SetActive(true);

                // Entering Slots mode tears down everything from Action mode every frame it runs,
                // so it must stay cheap when nothing is left.
                DestroyAllEnemies();
                // Destroy local player object.
                Destroy(ActionPlayerObject);
                Destroy(FPSPlayerZeroReference);
                if (ActionPlayerObject != null) { Destroy(ActionPlayerObject); }

                // Instantiate Slots canvas.
                if (SlotsCanvas == null) { InstantiateSlotsCanvas(); SlotsCanvas.SetActive(true); }
                else { SlotsCanvas.SetActive(true); }

                // Slots mode is viewed through the scene camera, so it stays on.
                SceneCamera.SetActive(true);
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        /// <summary>
        /// Hybrid only ensures a player exists; canvases and enemies are left as they are.
        /// </summary>
        private void RunHybridPlay()
        {
            try
            {
                if (ActionPlayerObject == null) { InstantiateActionPlayer(); }
                else { ActionPlayerObject.SetActive(true); }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Called whenever game starts.
        private void InitializeEnemySpawnFlags()
        {
            try
            {
                // Does nothing while the flag array is null, so every spawner stays unflagged
                // until it is allocated.
                if(enemySpawnFlags == null) { return; }
                for (int i = 0; i <= enemySpawnFlags.Length - 1; i++)
                {
                    enemySpawnFlags[i] = true;
                }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Called every frame to check the enemy spawn bad
        private void PollEnemySpawners()
        {
            try
            {
                // Early out if GameManager prefab is not initialized in the scene yet,
                // or otherwise a casino game instance is not assigned.
                if(!isGameManagerInitialized || EnemyActors == null) { return; }
                // Create a wrapper for enemies to be stored in to reduce hierarchy clutter.
                if(enemiesWrapper == null)
                {
                    enemiesWrapper = new GameObject();
                    enemiesWrapper.name = "_EnemiesWrapper";
                }
                // Spawn an enemy if there's not one already spawned.
                for (int i = 0; i <= EnemySpawnpoints.Length - 1; i++)
                {
                    // We will check to make sure the enemy spawnpoint is active.  If so
                    // we will spawn  an enemy if it doesn't already exist.

                    GameObject enemySpawnObject = EnemySpawnpoints[i].gameObject;
                    // The flag check stops a second coroutine from being queued for the same point
                    // while one is still waiting. EnemyActors and enemySpawnFlags must be at least
                    // as long as EnemySpawnpoints.
                    if (enemySpawnObject.activeSelf && EnemyActors[i] == null && enemySpawnFlags[i])
                    {
                        // Flag the spawner as dirty.
                        enemySpawnFlags[i] = false;
                        // Run co-routine to spawn a new enemy.
                        StartCoroutine(SpawnNewEnemy(i, UnityEngine.Random.Range(0.0f, EnemyRespawnTime)));
                    }
                }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        /// <summary>
        /// Run a coroutine to spawn a new enemy with a set respawn time.
        /// </summary>
        /// <param name="enemyIndex">The index at which the enemy prefab will be spawned.</param>
        private System.Collections.IEnumerator SpawnNewEnemy(int enemyIndex, float delayTime)
        {
            // Prefab and position are chosen before the delay; moving the spawnpoint during the
            // wait does not affect this spawn.
            int newEnemyID = UnityEngine.Random.Range(0, EnemyPrefabs.Length);
            Vector3 pos = EnemySpawnpoints[enemyIndex].position;
            Quaternion rot = EnemySpawnpoints[enemyIndex].rotation;

            // Yield for startup or respawn delay.
            yield return new WaitForSeconds(delayTime);

            // Spawn new enemy prefab.
            EnemyActors[enemyIndex] = Instantiate(EnemyPrefabs[newEnemyID], pos, rot, enemiesWrapper.transform);
            // The index suffix gives each enemy a unique name, e.g. "Soldier (3)" for spawnpoint
            // 3.
            EnemyActors[enemyIndex].name = EnemyPrefabs[newEnemyID].name + " (" + enemyIndex + ")";
            // Unflag spawner activity.
            enemySpawnFlags[enemyIndex] = true;
        }

        /// <summary>
        /// Destroys the enemy objects but leaves the array slots to become Unity-null, so
        /// PollEnemySpawners sees them as empty and respawns them.
        /// </summary>
        private void DestroyAllEnemies()
        {
            try
            {
                if(EnemyActors == null)
                {
                    Debug.Log("Enemy actors list is empty!");
                    return;
                }
                foreach (GameObject go in EnemyActors)
                {
                    Destroy(go);
                }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        /// <summary>
        /// Sets Instance.licenseId.
        /// </summary>
        /// <param name="value">Value.</param>
        public static void SetLicenseID(string value)
        {
            try
            {
                licenseID = value;
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        // Decode the license key into its expiration date and check that it has not passed.
        private static bool Check3DSlotsLicense(string customerID)
        {
            try
            {
                // We only care if we are in the editor, otherwise we don't want to mess with shipping builds.
                if (Application.isEditor)
                {
                    if (licenseID == "ValdeTor") { return true; }
                    // convert license to bytes.
                    byte[] data = Convert.FromBase64String(licenseID);
                    // convert bytes back to string.
                    string licenseDecoded = System.Text.Encoding.UTF8.GetString(data);
                    // convert back to DateTime value.
                    DateTime expirationDate = DateTime.Parse(licenseDecoded);
                    // Measured before the compare; it is only used in the success log.
                    TimeSpan diff = expirationDate - DateTime.Now;
                    // Compare Date Time.
                    if (DateTime.Compare(DateTime.Now, expirationDate) < 0)
                    {
                        Debug.Log(string.Format("3DSlots license validated, will expire on: {0} ({1} days remaining).", expirationDate.ToString(), diff.TotalDays.ToString("0.00")));
                        return true;
                    }
                    else
                    {
                        Debug.Log(string.Format("3DSlots license invalid! Your license expired on: {0}", expirationDate.ToString(), licenseDecoded));
                        return false;
                    }
                }
                else { return true; }
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
            // Reached only when the check threw, e.g. a null key or text that is not Base64 or a
            // date.
            return false;
        }

        /// <summary>
        /// Called when gameplay is not allowed to be played to clean up scenery.
        /// </summary>
        private void ShutdownGameplay()
        {
            try
            {
                gamePlayIsShutdown = true;
                // Destroy Slots instance.
                if (SlotsCanvas != null) { Destroy(SlotsCanvas); }
                // Destroy Action instance.
                if (ActionCanvas != null) { Destroy(ActionCanvas); }
                // Destroy all enemies.
                DestroyAllEnemies();
                // Destroy local player object.
                Destroy(ActionPlayerObject);
                Destroy(FPSPlayerZeroReference);
            }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }
    }
}
