/*
 * Relays a UI button press to the WeaponShooter last passed to SetWeaponShooter; firing before one
 * is set throws.
 */
using UnityEngine;

public class FireWeaponButton : MonoBehaviour
{
    
    public WeaponShooter weaponShooter { get; protected set; }

    public void SetWeaponShooter(WeaponShooter weaponShooter)
    {
        this.weaponShooter = weaponShooter;
    }

    public void FireWeaponShooter()
    {
        weaponShooter.FireWeapon();
    }
    
}
