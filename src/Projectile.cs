/*
 * A tracer shot that resolves its hit at once and then animates a trail to the end point. On the
 * first physics step, FireProjectile plays the audio and picks an end point from aimPoint, or 100
 * units ahead. It then raycasts forward against layerMask and broadcasts TakeDamage with a
 * DamageInfo to a hit object that has a DamageReceiver. Each later step moves the object toward
 * the end point. On arrival it spawns the stone impact and destroys itself. SetAimPoint and
 * SetPlayerHandler must be called before the first FixedUpdate to take effect.
 */
using UnityEngine;

[RequireComponent(typeof(TrailRenderer))]
public class Projectile : MonoBehaviour
{
    [Header("Audio Settings")]
    public OneShotAudio audioEffect;

    [Header("Flash Settings")]
    public GameObject muzzleFlashPrefab;
    public Vector3 flashRotationOffset;
    public Vector3 flashRotationRandom;

    public Transform aimPoint { get; protected set; }

    float tracerTimer = 0;
    Vector3 tracerStartPos;
    Vector3 tracerEndPos;

    [Space(5)]
    [Header("Impact Settings")]
    public LayerMask layerMask;
    [Space(3)]
    public GameObject stoneImpactPrefab;
    public GameObject metalImpactPrefab;
    public GameObject sandImpactPrefab;
    public GameObject dirtImpactPrefab;

    bool hasFired = false;

    [Space(3)]
    [Header("Tracer Settings")]
    [Range(0.0001f, 1)] public float tracerSpeed = 1f;
    public float tracerLifetime = 0.5f;
    public int baseDamageMin = 10;
    public int baseDamageMax = 15;

    public HR_PlayerHandler playerHandler { get; protected set; }
    public TrailRenderer trailRenderer { get; protected set; }

    void Awake()
    {
        trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.time = tracerLifetime;
    }

    private void FixedUpdate()
    {
        if(!hasFired)
        {
            FireProjectile();
        }

        tracerTimer += Time.deltaTime;

        // Progress is tracerTimer / (1 - tracerSpeed): with tracerSpeed 0.8 the tracer arrives
        // after 0.2 s. Lerp clamps progress at 1, so the position lands exactly on tracerEndPos
        // and the equality check below succeeds.
        transform.position = Vector3.Lerp(tracerStartPos, tracerEndPos, tracerTimer / (1 - tracerSpeed));

        if(transform.position == tracerEndPos)
        {
            GameObject newImpact = Instantiate(stoneImpactPrefab);
            newImpact.transform.position = tracerEndPos;
            Destroy(gameObject);
        }
    }

    void FireProjectile()
    {
        hasFired = true;

        // The trail starts one unit behind the spawn point, along its facing.
        tracerStartPos = transform.position + (transform.forward * -1f);

        Debug.LogFormat("Firing projectile {0}", gameObject.name);
        Instantiate(audioEffect);

        if (aimPoint)
        {
            tracerEndPos = aimPoint.position;
        }
        else
        {
            tracerEndPos = transform.position + transform.forward * 100f;
        }


        RaycastHit hit;
        Ray ray = new Ray(transform.position, transform.forward * 100f);

        if (Physics.Raycast(ray, out hit, Mathf.Infinity, layerMask))
        {
            // Integer Random.Range excludes its max, so the defaults of 10 and 15 give 10 to 14
            // damage.
            int damage = Random.Range(baseDamageMin, baseDamageMax);
            // Overwrite if not from a player projectile.
            if(!playerHandler)
                tracerEndPos = hit.point;

            Debug.LogFormat("Projectile hit {0} for {1} damage!", hit.transform.gameObject.name, damage);
            DamageReceiver dReceiver = hit.transform.gameObject.GetComponent<DamageReceiver>();

            if(dReceiver)
            {
                // Send the DamageInfo obj via BroadcastMessage
                var info = new DamageInfo();
                info.owner = playerHandler;
                info.damageAmount = damage;
                // BroadcastMessage calls TakeDamage on every component of the hit object and its
                // children that has that method, including the DamageReceiver.
                hit.transform.gameObject.BroadcastMessage("TakeDamage", info);
            }
        }

        if (tracerEndPos == Vector3.zero && playerHandler)
        {
            tracerEndPos = aimPoint.position;
        }
    }

    public void SetAimPoint(Transform t)
    {
        aimPoint = t;
    }

    public void SetPlayerHandler(HR_PlayerHandler obj)
    {
        playerHandler = obj;
    }
}

public class DamageInfo
{
    public HR_PlayerHandler owner = null;
    public int damageAmount = 1;
}
