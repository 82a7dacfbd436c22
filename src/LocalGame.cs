using UnityEngine;

/// <summary>
/// The game's shared managers. Each manager registers itself here in its Awake.
/// </summary>
public static class LocalGame
{
    public static UIManager uiManager;
    public static PlayerManager playerManager;
    public static UserManager userManager;
    public static GameObject sceneLoader;
    public static GameManager gameManager;
    public static PlayerVehicle localPlayer;
    public static UserRatingPrompter feedbackManager;
    public static float playerScore;
}
