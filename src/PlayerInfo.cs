using System;
using UnityEngine;
using Combu;

/// <summary>
/// The player's saved data, kept as JSON in the signed-in account's custom data and saved to the
/// cloud with the account.
/// </summary>
[Serializable]
public class PlayerInfo
{
    const string dataKey = "playerInfo";

    public string serializedCharacter;
    public int credits;
    public int currentRound;
    public string screenName;
    public bool hasOptedToReview;
    public bool hasOptedOutOfFeedback;
    public string dateOfLastFeedBackOption;

    /// <summary>
    /// Marks a new game when the account holds no saved data.
    /// </summary>
    public void LoadPlayerData()
    {
        var user = CombuManager.localUser;
        LocalGame.playerManager.isNewGame = !user.customData.ContainsKey(dataKey);
        if (!LocalGame.playerManager.isNewGame)
        {
            JsonUtility.FromJsonOverwrite((string)user.customData[dataKey], this);
        }
        screenName = user.customData.ContainsKey("screenName") ? user.customData["screenName"].ToString() : user.userName;
    }

    public void SavePlayerData()
    {
        var user = CombuManager.localUser;
        user.customData[dataKey] = JsonUtility.ToJson(this);
        user.Update((success, error) =>
        {
            if (!success)
            {
                Debug.LogError("Could not save the player data! :: " + error);
            }
        });
    }

    public string GetSerializedCharacter()
    {
        return serializedCharacter;
    }

    public void SaveSerializedCharacter(PlayerCharacterDefinition data, bool save)
    {
        serializedCharacter = JsonUtility.ToJson(data);
        if (save)
        {
            SavePlayerData();
        }
    }

    public void UpdatePlayerRatingSettings()
    {
        SavePlayerData();
    }
}
