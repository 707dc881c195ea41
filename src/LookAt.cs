using UnityEngine;


public class LookAt : MonoBehaviour {

    [SerializeField]
    Transform target;

    /// <summary>
    /// The serialized target is always overwritten by the object named "VR_Camera", so Find throws
    /// if no such object exists.
    /// </summary>
    void Start()
    {
        target = GameObject.Find("VR_Camera").transform;
    }

    // Update is called once per frame
    void Update ()
    {
        // Turning every frame keeps this object's forward axis aimed at the camera as either one
        // moves.
        transform.LookAt(target);
	}
}
