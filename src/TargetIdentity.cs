/*
 * Each frame, casts a ray forward up to 10 units to find the looked-at object and keeps it. The
 * Canvas child of an Enemy-tagged target is shown, and the previous enemy's canvas is hidden.
 */
using UnityEngine;

public class TargetIdentity : MonoBehaviour {
	RaycastHit hit;
	[SerializeField]
	private GameObject targetObject;
	private float distance;
	private Vector3 pointT;
	private GameObject enemy;
	// Use this for initialization
	void Start () {
	
	}

	// Make identity the target
	public bool target;

	// Update is called once per frame
	void Update () {
		Ray ray = new Ray (transform.position, transform.forward);
		if (Physics.Raycast (ray, out hit, 10)) {
			// distance is measured to the hit object's transform position, not to the hit point,
			// and keeps its last value when nothing is hit.
			distance = Vector3.Distance (transform.position, hit.transform.position);
			pointT = hit.point;
		}
		// Scaling the direction does not change the reach; only the distance argument limits this
		// cast, so targetObject changes only when something lies within it.
		Ray ray1 = new Ray (transform.position, transform.forward * distance * 1.1f);
		if (Physics.Raycast (ray1, out hit, distance)) {
			target = true;
			targetObject = hit.collider.gameObject;
		} else {
			target = false;
		}

		// targetObject keeps the last hit even after target becomes false, so an enemy's canvas
		// stays shown while the view turns away.
		if (targetObject != null) {
			if (targetObject.tag == "Enemy")
			{
				// An enemy looked at straight after another hides the other's canvas.
				if (enemy != null && enemy != targetObject) {
					enemy.transform.Find ("Canvas").gameObject.SetActive (false);
				}
				enemy = targetObject;
				targetObject.transform.Find ("Canvas").gameObject.SetActive (true);
			}
			else
			if (targetObject.tag != "Enemy" || targetObject == null)
			{
				if (enemy != null) {
					enemy.transform.Find ("Canvas").gameObject.SetActive (false);
					enemy = null;
				}
			}
		}
	}
	public GameObject GetTargetObject(){
		return targetObject;
	}
	public Vector3 GetPoint(){
		return pointT;
	}
	public float GetDistance(){
		return distance;
	}
}
