/*
 * Spawns projectiles with a muzzle flash from a muzzle point, at most once per refire interval.
 * With a player handler set, it registers with the fire button and game controller found in the
 * scene and fires while Space is held. It also passes the handler and aim point to each projectile
 * and aims the projectile at that point; otherwise the projectile takes the muzzle's rotation.
 */
using UnityEngine;

public class WeaponShooter : MonoBehaviour
{
	public HR_PlayerHandler playerHandler;
	public GameObject projectilePrefab;
	public float refireRate = 0.25f;
	public Transform muzzlePoint;
	public Transform aimPoint;
	public bool spawnAsPlayerChild;

	private float aimHeight;
	
	/// <summary>
	/// Cleared by each shot and set again by ResetFiringMechanism after refireRate seconds; at the
	/// default 0.25, holding Space fires at most four shots a second.
	/// </summary>
	private bool readyToFire = true;

	private void Start()
	{
		if(playerHandler)
		{
			FireWeaponButton fireButton = FindObjectOfType<FireWeaponButton>();
			if (fireButton)
				fireButton.SetWeaponShooter(this);

			GameController gameController = FindObjectOfType<GameController>();
			if(gameController)
			{
				gameController.SetWeaponShooter(this);
			}
		}
	}


	// Update is called once per frame
	void Update()
	{
		if(playerHandler && Input.GetKey(KeyCode.Space))
		{
			FireWeapon();
		}
	}

	public void FireWeapon()
	{
		if (!readyToFire)
			return;

		readyToFire = false;

		GameObject newProjectile;
		if (playerHandler && spawnAsPlayerChild)
			newProjectile = Instantiate(projectilePrefab, playerHandler.transform);
		else
			newProjectile = Instantiate(projectilePrefab, null);

		Projectile newProjectileComponent = newProjectile.GetComponent<Projectile>();
		if(playerHandler)
			newProjectileComponent.SetPlayerHandler(playerHandler);
		if(aimPoint)
			newProjectileComponent.SetAimPoint(aimPoint);

		newProjectile.transform.position = muzzlePoint.position;

		if (aimPoint && playerHandler)
			newProjectile.transform.LookAt(aimPoint.position);
		else
			newProjectile.transform.rotation = muzzlePoint.rotation;

		GameObject newFlashObject = Instantiate(newProjectileComponent.muzzleFlashPrefab);
		// The flash is parented to the muzzle first, so the zero local position and the offset
		// angles are relative to the muzzle; with a handler it is then moved under the player,
		// keeping its world pose.
		newFlashObject.transform.parent = muzzlePoint;
		newFlashObject.transform.localPosition = Vector3.zero;
		newFlashObject.transform.localEulerAngles = new Vector3(
			newProjectileComponent.flashRotationOffset.x + Random.Range(-newProjectileComponent.flashRotationRandom.x, newProjectileComponent.flashRotationRandom.x),
			newProjectileComponent.flashRotationOffset.y + Random.Range(-newProjectileComponent.flashRotationRandom.y, newProjectileComponent.flashRotationRandom.y),
			newProjectileComponent.flashRotationOffset.z + Random.Range(-newProjectileComponent.flashRotationRandom.z, newProjectileComponent.flashRotationRandom.z)
			);

		if(playerHandler)
			newFlashObject.transform.parent = playerHandler.transform;

		Invoke("ResetFiringMechanism", refireRate);
	}

	public void ResetFiringMechanism()
	{
		readyToFire = true;
	}
}
