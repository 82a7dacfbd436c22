/*
 * Every frame, sets this object's z position from the main camera's aspect ratio, keeping its x
 * and y.
 */
using UnityEngine;

public class AspectRatio43Mover : MonoBehaviour
{
    public float Dist43 = -15f;
    public float Dist169 = -13.85f;
    public float Dist189 = -16f;

    // Update is called once per frame
    void Update()
    {
        // Below 1.5 uses Dist43 (4:3 is 1.33), below 1.8 uses Dist169 (16:9 is 1.78), anything
        // wider uses Dist189 (18:9 is 2.0).
        if (Camera.main.aspect < 1.5f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, Dist43);
        }
        else if (Camera.main.aspect < 1.8f)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, Dist169);
        }
        else
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, Dist189);
        }
    }
}
