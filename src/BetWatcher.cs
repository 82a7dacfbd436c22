/*
 * Polls betsToggleGroup every frame and keeps the button interactable only while any toggle is on.
 * SetCasinoBet passes a toggle group to the player manager's CacheBet.
 */
using UnityEngine;
using UnityEngine.UI;

public class BetWatcher : MonoBehaviour
{
    public ToggleGroup betsToggleGroup;

    [HideInInspector]
    public Button button;
    
    public virtual void Start()
    {
        button = GetComponent<Button>();
    }

    void Update()
    {
        WatchToggles();
    }

    void WatchToggles()
    {
        if (betsToggleGroup.AnyTogglesOn())
        {
            button.interactable = true;
        }
        else
        {
            button.interactable = false;
        }
    }

    public virtual void SetCasinoBet(ToggleGroup toggleGroup)
    {
        LocalGame.playerManager.CacheBet(toggleGroup);
    }
}
