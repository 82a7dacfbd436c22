using UnityEngine;

public class AutofaceCamera : MonoBehaviour
{
    public Transform cameraTransform { get; protected set; }

    public Vector3 rotationOffset = new Vector3();

    // Use this for initialization
    void Start()
    {
        // A camera tagged MainCamera must exist at Start.
        cameraTransform = Camera.main.transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Faces the camera every frame, then adds rotationOffset in local Euler degrees.
        transform.LookAt(cameraTransform.position);
        transform.localEulerAngles += rotationOffset;
    }
}
