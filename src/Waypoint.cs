using UnityEngine;

public class Waypoint : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
    {
		// Hidden at runtime, while it stays visible in the editor.
		GetComponent<Renderer>().enabled = false;
    }
}
