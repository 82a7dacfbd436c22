using UnityEngine;

public class GameManager : MonoBehaviour
{
    public enum GameState { }

    [HideInInspector]
    public GameObject casinoGame;

    void Awake()
    {
        LocalGame.gameManager = this;
    }

    /// <summary>
    /// Hands play to the slot machine; the core's licence check decides whether it runs.
    /// </summary>
    public void TriggerSlotReel()
    {
        ZaldaLor._3DSlots.SetGameplayMode(ZaldaLor._3DSlots.GamePlayModes.Slots);
    }
}
