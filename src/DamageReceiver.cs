/*
 * Tracks health for an object, shows it on an optional health bar spawned from a prefab, and
 * handles death. TakeDamage zeroes the hit while the player handler has a shield buff, subtracts
 * the damage, and calls Die at zero or below. Die acts only on traffic cars. It spawns a random
 * death effect, requests loot, adds score for player-owned hits and deactivates the car. It then
 * resets the car's speed and health from the player's distance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DamageReceiver : MonoBehaviour
{
    public bool isInvincible = false;
    public GameObject healthBarPrefab;

    [Space(3)]
    public bool spinSlotsOnDeath;

    [Space(3)]
    public int health;
    [Space(5)]
    [Range(1,10)]
    public int distanceHealthMultiplier = 5;
    public Color healthBarColor = Color.green;
    public Vector3 healthBarOffset = new Vector3();
    public int scoreValue = 100;

    [Space(3)]
    public List<GameObject> deathspawnPrefabs = new List<GameObject>();

    public int maxHealth { get; protected set; }
    public GameManager gameManager { get; protected set; }
    public Image healthMeterImage { get; protected set; }
    public GameObject healthBar { get; protected set; }
    public HR_PlayerHandler playerHandler { get; protected set; }

    void Awake()
    {
        playerHandler = GetComponent<HR_PlayerHandler>();
        // The inspector value of health becomes the maximum: GiveHealth clamps to it, and the bar
        // stays hidden while health equals it.
        maxHealth = health;
    }

    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        InitializeHealthbar();
    }

    void Update()
    {
        UpdateHealthBar();
    }

    void InitializeHealthbar()
    {
        if (!healthBarPrefab)
            return;

        healthBar = Instantiate(healthBarPrefab, transform);

        if (!healthBar)
            return;

        healthBar.transform.position += healthBarOffset;
        healthMeterImage = healthBar.GetComponentInChildren<ImageAccessor>().image;
        healthMeterImage.color = healthBarColor;
    }

    void UpdateHealthBar()
    {
        if (!healthBar)
            return;

        if (health == maxHealth)
        {
            healthBar.SetActive(false);
        }
        else
        {
            healthBar.SetActive(true);
        }

        // The float cast avoids integer division, so 30 of 40 health fills 0.75 of the bar.
        healthMeterImage.fillAmount = (float)health / maxHealth;
    }

    public void GiveHealth(int value)
    {
        health += value;

        if (health > maxHealth)
        {
            health = maxHealth;
        }
    }

    public void TakeDamage(DamageInfo damageInfo)
    {
        if (isInvincible)
            return;

        // A shield buff on this object's player handler turns the hit into zero damage, leaving
        // health unchanged.
        if (playerHandler && playerHandler.buffDisplay.HasBuff(PlayerBuff.BuffTypes.SHIELD))
            damageInfo.damageAmount = 0;

        health -= damageInfo.damageAmount;

        if (health <= 0)
        {
            Die(damageInfo);
        }
    }

    public void Die(DamageInfo damageInfo)
    {
        var trafficCar = GetComponent<HR_TrafficCar>();

        if (trafficCar)
        {
            playerHandler = FindObjectOfType<HR_PlayerHandler>();

            // Integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
            // picked; the list needs at least one prefab.
            GameObject newDeathspawn = Instantiate(deathspawnPrefabs[Random.Range(0, deathspawnPrefabs.Count)]);
            newDeathspawn.transform.position = new Vector3(transform.position.x, 0, transform.position.z);
            newDeathspawn.transform.localScale *= 1.5f;
            // With RequireReceiver, Unity logs an error when no component on this object has a
            // SpawnLoot method.
            gameObject.SendMessage("SpawnLoot", SendMessageOptions.RequireReceiver);

            if (damageInfo.owner) LocalGame.playerScore += scoreValue;
            // The car is deactivated rather than destroyed, and its speed and health are reset
            // below.
            gameObject.SetActive(false);

            // Max speed is 20 plus the player's distance, capped at 80: distance 35 gives 55, and
            // distance 70 is capped to 80.
            trafficCar.SetMaxSpeed(20 + playerHandler.distance);
            if(trafficCar._maximumSpeed > 80)
            {
                trafficCar.SetMaxSpeed(80);
            }

            // The new maximum is distance times distanceHealthMultiplier, truncated and capped at
            // 40: distance 3.5 with multiplier 5 gives 17, and distance 10 gives 40.
            maxHealth = (int)(playerHandler.distance * distanceHealthMultiplier);
            if (maxHealth > 40) maxHealth = 40;
            // Once cleared, later TakeDamage calls skip the shield check on this car.
            playerHandler = null;
            health = maxHealth;

            if (spinSlotsOnDeath) gameManager.TriggerSlotReel();
        }
    }
}
