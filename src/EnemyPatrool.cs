using System.Collections.Generic;
using UnityEngine;

public class EnemyPatrool : MonoBehaviour {
    /// <summary>
    /// Patrol waypoints set in the inspector; this class only stores them.
    /// </summary>
    [SerializeField] public List<Transform> patroolPoint;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
