using UnityEngine;

/// <summary>
/// Each frame, NearestTarget becomes the nearest DamageReceiver within thresholdAngle of forward.
/// </summary>
public class WeaponAutoAim : MonoBehaviour
{
	public Transform NearestTarget { get { return nearestTarget; } }
	private Transform nearestTarget;
	public bool useAutoAim = true;
	[Range(0, 180)]
	public int thresholdAngle = 10;
	
	void Update ()
	{
		GetNearestTarget();
	}

	// Done every frame checking for nearest target for aiming purposes.
	public void GetNearestTarget()
	{
		// Starup with a range of some range to ensure that new distance checks will succeed.
		float dist = float.MaxValue;
		nearestTarget = null;

		if (!useAutoAim)
			return;

		foreach (DamageReceiver target in FindObjectsOfType<DamageReceiver>())
		{
			// Skip the receiver this weapon is mounted on.
			if (transform.IsChildOf(target.transform))
				continue;

			Vector3 direction = target.transform.position - transform.position;
			if (direction.magnitude < dist && Vector3.Angle(transform.forward, direction) <= thresholdAngle)
			{
				dist = direction.magnitude;
				nearestTarget = target.transform;
			}
		}
	}
}
