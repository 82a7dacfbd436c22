/*
 * Holds player progress as a ScriptableObject asset: three best scores and, for each of five cars,
 * brake, handling and speed levels, NOS and turbo flags, an owned value, two owned-wheel values
 * and a selected-wheel value, plus the selected car index. All fields are public and none are
 * checked or clamped here.
 */
using UnityEngine;

/// <summary>
/// Adds an entry to the editor's asset creation menu so instances can be made as assets.
/// </summary>
[CreateAssetMenu(fileName="Player Character Definition", menuName="Driver Skill Slotz/Characters/New Player Character Definition", order=1)]
public class PlayerCharacterDefinition : ScriptableObject
{
    public int bestScoreOneWay;
    public int bestScoreTimeAttack;
    public int bestScoreTwoWay;
    public int playerCar1BrakeLevel;
    public int playerCar1HandlingLevel;
    public bool playerCar1NOS;
    /// <summary>
    /// Car 1 is the only car whose owned value starts at 1; every other field starts at its type's
    /// default of 0 or false.
    /// </summary>
    public int playerCar1Owned = 1;
    public int playerCar1SpeedLevel;
    public bool playerCar1Turbo;
    public int playerCar1OwnedWheel1;
    public int playerCar1OwnedWheel2;
    public int playerCar1SelectedWheel;
    public int playerCar2BrakeLevel;
    public int playerCar2HandlingLevel;
    public bool playerCar2NOS;
    public int playerCar2Owned;
    public int playerCar2SpeedLevel;
    public bool playerCar2Turbo;
    public int playerCar2OwnedWheel1;
    public int playerCar2OwnedWheel2;
    public int playerCar2SelectedWheelIndex;
    public int playerCar3BrakeLevel;
    public int playerCar3HandlingLevel;
    public bool playerCar3NOS;
    public int playerCar3Owned;
    public int playerCar3SpeedLevel;
    public bool playerCar3Turbo;
    public int playerCar3OwnedWheel1;
    public int playerCar3OwnedWheel2;
    public int playerCar3SelectedWheelIndex;
    public int playerCar4BrakeLevel;
    public int playerCar4HandlingLevel;
    public bool playerCar4NOS;
    public int playerCar4Owned;
    public int playerCar4SpeedLevel;
    public bool playerCar4Turbo;
    public int playerCar4OwnedWheel1;
    public int playerCar4OwnedWheel2;
    public int playerCar4SelectedWheelIndex;
    public int playerCar5BrakeLevel;
    public int playerCar5HandlingLevel;
    public bool playerCar5NOS;
    public int playerCar5Owned;
    public int playerCar5SpeedLevel;
    public bool playerCar5Turbo;
    public int playerCar5OwnedWheel1;
    public int playerCar5OwnedWheel2;
    public int playerCar5SelectedWheelIndex;
    public int selectedPlayerCarIndex;
}
