/*
 * Registers itself in LocalGame in Awake, and holds the saved player info, the current character
 * and the chosen bet toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour
{
    [HideInInspector]
    public bool isNewGame;
    public PlayerInfo playerInfo;
    public PlayerCharacter playerCharacter { get; private set; }
    public Toggle cachedBet { get; private set; }

    void Awake()
    {
        LocalGame.playerManager = this;
    }

    public void SetPlayerCharacter(PlayerCharacter character)
    {
        playerCharacter = character;
    }

    /// <summary>
    /// Keeps the bet toggle that is on in the group.
    /// </summary>
    public void CacheBet(ToggleGroup toggleGroup)
    {
        // ToggleGroup.GetFirstActiveToggle gives null when no toggle in the group is on.
        cachedBet = toggleGroup.GetFirstActiveToggle();
    }

    public void AddCredits(int amount)
    {
        playerInfo.credits += amount;
        // Each change is saved at once: PlayerInfo copies its JSON into the account's custom data
        // and updates the account.
        playerInfo.SavePlayerData();
    }
}
