/*
 * Groups the game's UnityEvent subclasses into concrete serializable types, so each can be a typed
 * field that is set up in the inspector. Most of them carry a single bool. The rest carry a game
 * state, a summary field, a buff alone, or a buff with an int.
 */
using UnityEngine.Events;

public class Events {
    /// <summary>
    /// The Serializable attribute on each nested class lets Unity save fields of that event type
    /// along with their inspector-wired listeners.
    /// </summary>
    [System.Serializable]
    public class EventUserLoggedIn : UnityEvent<bool> {}

    [System.Serializable]
    public class EventUserLoginFail : UnityEvent<string> {}

    [System.Serializable]
    public class EventStartNewGame : UnityEvent<bool> {}

    [System.Serializable]
    public class EventFadeComplete : UnityEvent<bool> {}
        
    [System.Serializable]
    public class EventLobbySceneLoaded : UnityEvent<bool> {}
    
    [System.Serializable]
    public class EventActionSceneLoaded : UnityEvent<bool> {}
        
    [System.Serializable]
    public class EventCombatTimerTriggered : UnityEvent<bool> {}
    
    [System.Serializable]
    public class EventRoundTimerExpired : UnityEvent<bool> {}
    
    [System.Serializable]
    public class EventDisplayIAPCanvas : UnityEvent<bool> {}

    [System.Serializable]
    public class EventDisplayAdCanvas : UnityEvent<bool> {}

    [System.Serializable]
    public class EventDisplaySummaryScreen : UnityEvent<bool> {}
    
    [System.Serializable]
    public class EventDisplayPlayerGarage : UnityEvent<bool> {}
    
    /// <summary>
    /// UIManager imports these types with using static Events, so its fields name them without the
    /// Events prefix.
    /// </summary>
    [System.Serializable]
    public class EventGameStateChanged : UnityEvent<GameManager.GameState> {}
    
    [System.Serializable]
    public class EventNextSummaryField : UnityEvent<SummaryScreenField.ActiveSummaryField> {}

    [System.Serializable]
    public class EventApplyBuff : UnityEvent<PlayerBuff,int> { }
    
    [System.Serializable]
    public class EventRemoveBuff : UnityEvent<PlayerBuff> { }
}
