/*
 * Each physics step turns this object toward gamObj's rotation, then keeps only the yaw and zeroes
 * pitch and roll.
 */
using UnityEngine;

public class RotateHeadPlayer : MonoBehaviour {
	public GameObject gamObj;
	// Use this for initialization
	void Start () {
	
	}

	void FixedUpdate () {
		transform.rotation = Quaternion.Slerp(transform.rotation, gamObj.transform.rotation, Time.deltaTime * 200.54f);
		transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0);
	}
}
