/*
 * Turns a turret toward the object tagged Player and fires through the WeaponShooter on the same
 * object when both the line-of-sight check and the angle check pass. Update calls
 * CheckFiringSolution every frame. If the target is beyond activeDistance, the turret eases back
 * to its starting aim. Otherwise the helper aimTransform looks at the target and the turret eases
 * toward it, with both checks measured from the shooter's muzzlePoint.
 */
using SolvoNix;
using UnityEngine;

public class AITurret : MonoBehaviour
{
    public Transform aimTransform;
    public Vector3 aimOffset;
    /// <summary>
    /// Captured from aimTransform in Awake, this is the rotation the turret eases back to when the
    /// target is out of range.
    /// </summary>
    Quaternion aimStartRotation;
    public float activeDistance = 15f;
    public float aimSpeed = 1f;
    [Range(0, 180)] public float firingAngle = 15f;

    public Transform targetTransform { get; protected set; }
    public WeaponShooter weaponShooter { get; protected set; }
    public bool canFire { get; protected set; }

    void Awake()
    {
        weaponShooter = GetComponent<WeaponShooter>();
        aimStartRotation = aimTransform.rotation;
    }

    void Start()
    {
        // A Player-tagged object must exist at Start: FindGameObjectWithTag returns null
        // otherwise, and reading transform from null throws.
        targetTransform = GameObject.FindGameObjectWithTag("Player").transform;
    }

    void Update()
    {
        CheckFiringSolution();
    }

    public void CheckFiringSolution()
    {
        if(!targetTransform || targetTransform.position.z > transform.position.z)
        {
            return;
        }

        float distanceToTarget = Vector3.Distance(transform.position, targetTransform.position);

        if(distanceToTarget > activeDistance)
        {
            // The Lerp factor is deltaTime * aimSpeed, about 0.0167 at 60 fps with aimSpeed 1, so
            // each frame closes under 2% of the remaining gap.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, aimStartRotation, Time.deltaTime * aimSpeed);
            return;
        }

        aimTransform.LookAt(targetTransform);
        // The z offset shrinks with range: aimOffset.z of 10 adds 2 degrees at distance 10 but
        // only 0.5 at distance 40.
        aimTransform.localEulerAngles += new Vector3(aimOffset.x, aimOffset.y, aimOffset.z / (distanceToTarget * 0.5f));
        transform.localRotation = Quaternion.Lerp(transform.localRotation, aimTransform.localRotation, Time.deltaTime * aimSpeed);
        if (FiringSolutionIsGood())
        {
            weaponShooter.SendMessage("FireWeapon");
        }
    }

    bool FirelineIsResolved()
    {
        var muzzlePosition = weaponShooter.muzzlePoint.position;

        if(muzzlePosition.HasLOS(targetTransform))
            return true;

        return false;
    }

    bool FiringAngleIsGood()
    {
        Vector3 targetDirection  = targetTransform.position - weaponShooter.muzzlePoint.position;
        // Vector3.Angle is unsigned, from 0 to 180 degrees, so the test passes whenever the muzzle
        // is within firingAngle of the target direction.
        float angle = Vector3.Angle(targetDirection, weaponShooter.muzzlePoint.forward);

        if(angle >= -firingAngle && angle <= firingAngle)
            return true;

        return false;
    }

    bool FiringSolutionIsGood()
    {
        if(FirelineIsResolved() && FiringAngleIsGood())
        {
            return true;
        }

        return false;
    }
}
