// Stand-in for the bought car kit (highway racer handlers and the car controller): plain
// components with only the members the game's scripts call. Not game logic.
using System;
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour { }

public class HR_PlayerHandler : MonoBehaviour
{
    public float distance;
    public BuffDisplay buffDisplay;
}

public class HR_TrafficCar : MonoBehaviour
{
    public float _maximumSpeed = 20f;
    public void SetMaxSpeed(float speed) { _maximumSpeed = speed; }
}

public class HR_OptionsHandler : MonoBehaviour
{
    public int cameraMode;
    public int cameraModeCount = 4;
    public void ResumeGame() { Time.timeScale = 1f; }
    public void ChangeCamera() { cameraMode = (cameraMode + 1) % cameraModeCount; }
}

/// <summary>The kit's car list; the host sets Instance.</summary>
public class HR_PlayerCars : ScriptableObject
{
    public static HR_PlayerCars Instance;

    [Serializable]
    public class Cars
    {
        public string vehicleName;
        public GameObject playerCar;
        public bool unlocked;
    }

    public Cars[] cars;
}

public class HR_MainMenuHandler : MonoBehaviour
{
    public static HR_MainMenuHandler Instance;
    public Transform carSpawnLocation;
    public int carIndex;
    public GameObject[] createdCars;

    void Awake() { Instance = this; }

    /// <summary>Instantiates each car, inactive, under the spawn point.</summary>
    public void CreateCars()
    {
        var cars = HR_PlayerCars.Instance.cars;
        createdCars = new GameObject[cars.Length];
        for (int i = 0; i < cars.Length; i++)
        {
            bool wasActive = cars[i].playerCar.activeSelf;
            cars[i].playerCar.SetActive(false);
            createdCars[i] = Instantiate(cars[i].playerCar, carSpawnLocation.position, carSpawnLocation.rotation, carSpawnLocation);
            cars[i].playerCar.SetActive(wasActive);
        }
    }

    /// <summary>Activates the selected car.</summary>
    public void SpawnCar()
    {
        for (int i = 0; i < createdCars.Length; i++) createdCars[i].SetActive(i == carIndex);
    }
}
