using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// Holds door data for other scripts; it has no behaviour of its own.
/// </summary>
public class Door : MonoBehaviour {
    public GameObject target;
    public GameObject roomNew;
    public GameObject roomOld;
    public bool close;
    public string key;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
