/*
 * Each frame, turns this object on the horizontal plane toward posTarget, then moves posTarget to
 * five units along the main camera's view.
 */
using UnityEngine;

public class RotatePlayer : MonoBehaviour {
	public Transform posTarget;
	public float turnSpeed;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 target = posTarget.position - transform.position;
		target.y = 0;
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(target), turnSpeed * Time.deltaTime);
		Ray ray = new Ray (Camera.main.transform.position, Camera.main.transform.forward);
		posTarget.position = ray.GetPoint(5f);
	}
}
