/*
 * A singleton that persists across scenes and owns the top-level UI. At Start it creates the main
 * menu, player manager and scene loader when they are missing. It shows or hides the main menu,
 * the account screen and the ad, purchase and privacy canvases. Ad and purchase canvases open
 * through UnityEvents that Start wires to handlers. Each canvas is created at most once until its
 * Hide method destroys it, after which Unity's null check lets the next request create a new one.
 */
using static Events;
using UnityEngine;

public class UIManager : Singleton<UIManager>
{
    [Header("UI Components")]
    public GameObject playerManagerPrefab;
    public GameObject mainMenuPrefab;
    public GameObject adCanvasPrefab;
    public GameObject iapCanvasPrefab;
    public GameObject privacyCanvasPrefab;
    [HideInInspector]
    public MainMenuCanvas mainMenuCanvas;
    [HideInInspector]
    public MainMenu mainMenu;

    [Space(5)] 
    public Camera uiFallbackCamera;
    
    [HideInInspector]
    public Transform bettingDialog;
    [HideInInspector]
    public Transform loadingScreen;

    public GameObject sceneLoaderInstance { get; protected set; }

    public GameObject playerManagerInstance { get; protected set; }

    public GameObject mainMenuInstance { get; protected set; }

    public GameObject adCanvasInstance { get; protected set; }

    public GameObject iapCanvasInstance { get; protected set; }

    public GameObject privacyCanvasInstance { get; protected set; }

    [Header("Scene Worker")]
    [Space(3)]
    public GameObject sceneLoaderPrefab;

    [Header("Events")]
    [Space(3)]
    public EventFadeComplete OnMainMenuFadeComplete;
    public EventDisplaySummaryScreen eventProcessSummaryScreen;
    public EventNextSummaryField eventNextSummaryField;
    public EventDisplayPlayerGarage eventDisplayPlayerGarage;
    public EventDisplayIAPCanvas eventDisplayIAPCanvas;
    public EventDisplayAdCanvas eventDisplayAdCanvas;

    public UnityEngine.Events.UnityEvent eventDisplayMainMenu;

    protected override void Awake()
    {
        base.Awake();

        // LocalGame.uiManager is read back by the main menu methods below to test mainMenu.
        LocalGame.uiManager = instance;

        // This object survives scene loads; the objects it instantiates are created at the root,
        // not under it.
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        // A menu is created only when mainMenu is unset and a prefab is assigned, and the result
        // is kept in mainMenuInstance.
        if (!mainMenu && mainMenuPrefab)
        {
            mainMenuInstance = Instantiate(mainMenuPrefab);
        }

        if (!LocalGame.playerManager)
        {
            playerManagerInstance = Instantiate(playerManagerPrefab);
        }
        
        if (!LocalGame.sceneLoader)
        {
            // The chained assignment stores the same new object both in LocalGame and in
            // sceneLoaderInstance.
            LocalGame.sceneLoader = sceneLoaderInstance = Instantiate(sceneLoaderPrefab);
        }

        // Listeners are added in Start, so invoking these events earlier reaches only listeners
        // set in the inspector.
        eventDisplayIAPCanvas.AddListener(OnEventDisplayIAPCanvas);
        eventDisplayAdCanvas.AddListener(OnEventDisplayAdCanvas);
        eventDisplayMainMenu.AddListener(OnEventDisplayMainMenu);
    }

    void HandleMainMenuFadeComplete(bool fadeOut)
    {
        // Listeners hear about the fade first; the main menu canvas is reset only after a fade
        // out.
        OnMainMenuFadeComplete.Invoke(fadeOut);

        if (fadeOut)
            ResetMainMenuCanvas();
    }

    public void ResetMainMenuCanvas()
    {
        mainMenuCanvas.ResetMainMenuCanvas();
    }

    private void OnEventDisplayMainMenu()
    {
        DisplayMainMenu();
    }

    public void DisplayMainMenu()
    {
        // Nothing happens while no menu is registered in mainMenu.
        if (!LocalGame.uiManager.mainMenu)
            return;

        mainMenu.gameObject.SetActive(true);
        mainMenu.MainMenuCanvas.enabled = true;
    }

    public void ShowMainMenu()
    {
        if (LocalGame.uiManager.mainMenu)
            return;

        GameObject menu = null;
        if (!mainMenu)
        {
            menu = Instantiate(mainMenuPrefab);
        }

        if (menu)
        {
            // Renaming drops the (Clone) suffix Unity adds to instantiated objects.
            menu.name = mainMenuPrefab.name;
        }
        else
        {
            Debug.LogError("Could not Instatiate mainMenuPrefab!");
        }
    }

    public void HideMainMenu()
    {
        if (!LocalGame.uiManager.mainMenu)
            return;

        mainMenu.gameObject.SetActive(false);
        mainMenu.MainMenuCanvas.enabled = false;
    }

    public void DisplayAccountScreen()
    {
        // LocalGame.userManager must exist; the account screen is made up of two canvases, enabled
        // here and disabled in reverse order below.
        LocalGame.userManager.AccountCanvas.enabled = true;
        LocalGame.userManager.UserManagementCanvas.enabled = true;
    }

    public void HideAccountScreen()
    {
        LocalGame.userManager.UserManagementCanvas.enabled = false;
        LocalGame.userManager.AccountCanvas.enabled = false;
    }
    
    /// <summary>
    /// The bool is ignored. A canvas already shown is kept, so HideIAPCanvas closes the only one.
    /// </summary>
    void OnEventDisplayIAPCanvas(bool value)
    {
        if (!iapCanvasInstance)
            iapCanvasInstance = Instantiate(iapCanvasPrefab);
    }

    public void HideIAPCanvas()
    {
        Destroy(iapCanvasInstance);
    }
    
    /// <summary>
    /// The bool is ignored. A canvas already shown is kept, so HideAdCanvas closes the only one.
    /// </summary>
    void OnEventDisplayAdCanvas(bool value)
    {
        if (!adCanvasInstance)
            adCanvasInstance = Instantiate(adCanvasPrefab);
    }
    
    public void HideAdCanvas()
    {
        Destroy(adCanvasInstance);
    }

    public void DisplayPrivacyCanvas()
    {
        if (!privacyCanvasInstance)
            privacyCanvasInstance = Instantiate(privacyCanvasPrefab);
    }

    public void HidePrivacyCanvas()
    {
        Destroy(privacyCanvasInstance);
    }

    public void SetDummyCameraActive(bool active)
    {
        // Toggles the whole fallback camera object, not only its Camera component.
        uiFallbackCamera.gameObject.SetActive(active);
    }
}
