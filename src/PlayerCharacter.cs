/*
 * Keeps the player's saved profile as a copy of a template asset and registers itself with the
 * player manager on wake. Loading rebuilds that copy from the stored serialized string, then sets
 * the unlocked flags of the first five cars from the owned counts. Saving passes the data back to
 * the player info.
 */
using UnityEngine;

public class PlayerCharacter : MonoBehaviour
{
	[HideInInspector] public string characterName;

	public PlayerCharacterDefinition newPlayerTemplate;
	public PlayerCharacterDefinition data;

	private void Awake()
	{
		LocalGame.playerManager.SetPlayerCharacter(this);
	}

	public void LoadCharacterData()
	{
		string serializeString = LocalGame.playerManager.playerInfo.GetSerializedCharacter();

		if (!string.IsNullOrEmpty(serializeString))
		{
			// A fresh template copy comes first, so any field missing from the saved JSON keeps
			// its template value; FromJsonOverwrite replaces only the fields present in the
			// string.
			CreateNewCharacterData();
			JsonUtility.FromJsonOverwrite(serializeString, data);
		}
		else
		{
			CreateNewCharacterData();
		}

		// An owned count of 1 or more unlocks the car, and 0 or less leaves it locked; the data is
		// read through the manager's playerCharacter rather than this instance's field.
		HR_PlayerCars.Instance.cars[0].unlocked = LocalGame.playerManager.playerCharacter.data.playerCar1Owned > 0;
		HR_PlayerCars.Instance.cars[1].unlocked = LocalGame.playerManager.playerCharacter.data.playerCar2Owned > 0;
		HR_PlayerCars.Instance.cars[2].unlocked = LocalGame.playerManager.playerCharacter.data.playerCar3Owned > 0;
		HR_PlayerCars.Instance.cars[3].unlocked = LocalGame.playerManager.playerCharacter.data.playerCar4Owned > 0;
		HR_PlayerCars.Instance.cars[4].unlocked = LocalGame.playerManager.playerCharacter.data.playerCar5Owned > 0;
	}

	public void SaveCharacterData()
	{
		LocalGame.playerManager.playerInfo.SaveSerializedCharacter(data, true);
	}

	public void CreateNewCharacterData()
	{
		// Instantiate clones the template asset, so edits to data leave the template itself
		// unchanged.
		data = GameObject.Instantiate(newPlayerTemplate);
		data.name = "PlayerCharacterData";
	}
}
