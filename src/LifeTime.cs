using UnityEngine;

public class LifeTime : MonoBehaviour
{
	public float Lifetime = 3.0f;

    // Start is called before the first frame update
    void Start()
    {
		// The object is destroyed Lifetime seconds after Start, e.g. 3 seconds by default.
		Destroy(gameObject, Lifetime);
    }
}
