using UnityEngine;

public class CamToBody : MonoBehaviour {
    public GameObject gamObj;
    GameObject Reye;
    GameObject Leye;
    GameObject player;

    // Use this for initialization
    void Start () {
        player = GameObject.FindWithTag("Player");
        Reye = GameObject.FindWithTag("REyeTarg");
        Leye = GameObject.FindWithTag("LEyeTarg");
    }
	
	// Update is called once per frame
	void Update () {
        // Follows gamObj's position only, not its rotation; gamObj must be assigned in the
        // inspector.
        transform.position = gamObj.transform.position;
    }
}
