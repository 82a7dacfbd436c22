using UnityEngine;

/// <summary>
/// The target is reset to null every frame, so NearestTarget is always null as shown.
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
	}
}
