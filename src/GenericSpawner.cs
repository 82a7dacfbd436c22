using UnityEngine;

public class GenericSpawner : MonoBehaviour
{
	public string spawnName = "Tiger I";

	/// <summary>
	/// When false, every respawn waits the full maxRespawnDelay.
	/// </summary>
	public bool randomRespawnDelay = false;

	[Header("Gizmo Settings")]
	public Color gizmoColor = Color.magenta;
	[Range(0.1f, 10)]
	public float gizmoScale = 1.0f;

	[Space(3)]
	[Header("Spawner Settings")]
	public float		maxStartDelay = 1.0f;
	public float		maxRespawnDelay = 5.0f;
	public bool			spawnAsChild = true;
	[Tooltip("Disabling this will cause the spawned object to be affected by physics forces.")]
	public bool			spawnIsKinematic = true;
	public GameObject[] spawnables;
	private GameObject	spawnedObjectInstance;
	private bool        spawning = false;

	void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;
		Gizmos.DrawSphere(transform.position, gizmoScale);
	}

	void Start ()
    {
		// With no spawnables, spawning stays false and Update keeps scheduling NewSpawn calls that
		// return immediately.
		if (spawnables.Length > 0)
		{
			// Set flag.
			spawning = true;
			// Spawn random prefabo at a random time.
			Invoke("NewSpawn", Random.Range(0.0f, maxStartDelay));
		}
	}

	//Monitor for instance destruction by
	//Editor Destroy, Nullification.
	void Update()
	{
		// Triggers when the instance is destroyed by any means; spawning prevents stacking several
		// Invokes during the delay.
		if (spawnedObjectInstance == null && !spawning)
		{
			// Set flag.
			spawning = true;
			// Invoke respawn.
			if (randomRespawnDelay)
			{
				Invoke("NewSpawn", Random.Range(0.0f, maxRespawnDelay));
			}
			else
			{
				Invoke("NewSpawn", maxRespawnDelay);
			}
		}
	}

	//Spawn new asset.
	private void NewSpawn()
	{
		if (spawnables.Length < 1) { return; }
		// Spawn prefabo.
		int prefabIndex = Random.Range(0, spawnables.Length);
		// A parented spawn is destroyed together with the spawner.
		spawnedObjectInstance = Instantiate(spawnables[prefabIndex], transform.position, transform.rotation,
			spawnAsChild ? transform : null);
		// Name object.
		spawnedObjectInstance.name = spawnName;
		// Tweak a few settings to make the demo play look a little bit better.
		Rigidbody spawnedBody = spawnedObjectInstance.GetComponent<Rigidbody>();
		if (spawnedBody) { spawnedBody.isKinematic = spawnIsKinematic; }
		// Remove kill of life-time and destroy of spawned demo objects.
		// This is because we are using this script to respawn demo objects,
		// endlessly.
		Destroy(spawnedObjectInstance.GetComponent<LifeTime>());
		spawning = false;
	}
}
