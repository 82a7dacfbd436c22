using UnityEngine;

//
// This script manages the buttons pressed on gamepads connected to the current device
//
public class GameController : MonoBehaviour
{
    private WeaponShooter weaponShooter;

    public void SetWeaponShooter(WeaponShooter weaponShooter)
    {
        this.weaponShooter = weaponShooter;
    }

    //-------------------------------------------------------------------------
    // Gamepad Specific Logic
    //-------------------------------------------------------------------------

    private void Update()
    {
        // Resume the game with the "GC_Select" button (Xbox "View" button)
        if (Input.GetButtonDown("GC_Select"))
        {
            HR_OptionsHandler optionsMenu = FindObjectOfType<HR_OptionsHandler>();
            if (optionsMenu)
            {
                optionsMenu.ResumeGame();
            }
        }

        // Fire the weapon with the "Fire1" button
        if (Input.GetButton("Fire1"))
        {
            // The weapon stays null until SetWeaponShooter is called. Until then, firing is
            // skipped.
            if (weaponShooter)
            {
                weaponShooter.FireWeapon();
            }
        }

        // Change Camera Views with the "GC_Button_X" button
        if (Input.GetButtonDown("GC_Button_X"))
        {
            // Looks up the options handler on every press instead of keeping a reference to it.
            HR_OptionsHandler optionsMenu = FindObjectOfType<HR_OptionsHandler>();
            if (optionsMenu)
            {
                optionsMenu.ChangeCamera();
            }
        }
    }
}
