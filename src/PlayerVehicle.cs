/*
 * Makes itself the local player and caches the car controller, holding it disabled until
 * ReadyPlayer's delay has passed; DisablePlayer turns control off again after its own delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerVehicle : MonoBehaviour
{
	[HideInInspector] public PlayerCharacter playerCharacter { get; private set; }

	public string Name;
	public bool IsMine;
	
	[HideInInspector] public RCC_CarControllerV3 vehicle;

	void Awake() {
		LocalGame.localPlayer = this;
		playerCharacter = LocalGame.playerManager.playerCharacter;
		vehicle = GetComponent<RCC_CarControllerV3>();
		// Starts disabled so the car cannot be driven before ReadyPlayer runs.
		vehicle.enabled = false;
	}

	public IEnumerator ReadyPlayer(float delay = 3)
	{
		yield return new WaitForSeconds(delay);
		vehicle.enabled = true;
		yield return null;
	}

	public IEnumerator DisablePlayer(float delay = 0f)
	{
		yield return new WaitForSeconds(delay);
		vehicle.enabled = false;
	}
}
