using UnityEngine;

namespace UnityChan
{
	/// <summary>
	/// The player's controller: walks and turns on the axes bound in the Timer's OverrideInput while it
	/// may move, and attacks the targeted enemy within 2 units.
	/// </summary>
	public class UnityChanControlScriptWithRgidBody1 : MonoBehaviour
	{
		public float forwardSpeed = 7.0f;
		public float backwardSpeed = 2.0f;
		public float sideSpeed = 2.0f;
		public float rotateSpeed = 2.0f;

		private bool canMoove = true;
		private OverrideInput overrideInput;
		private TargetIdentity targetIdentity;

		public void SetCanMoove (bool value)
		{
			canMoove = value;
		}

		// Use this for initialization
		void Start ()
		{
			overrideInput = GameObject.Find ("Timer").GetComponent<OverrideInput> ();
			targetIdentity = FindObjectOfType<TargetIdentity> ();
		}

		void FixedUpdate ()
		{
			if (canMoove)
			{
				float v = Input.GetAxis (overrideInput.KeyForvardA[0]);
				float h = Input.GetAxis (overrideInput.KeyRightA[0]);
				float r = Input.GetAxis (overrideInput.KeyRotateRightA[0]);
				Vector3 velocity = transform.forward * v * (v > 0 ? forwardSpeed : backwardSpeed) + transform.right * h * sideSpeed;
				transform.position += velocity * Time.deltaTime;
				// rotateSpeed is in degrees per step at full tilt.
				transform.Rotate (0, r * rotateSpeed, 0);
			}
		}

		// Update is called once per frame
		void Update ()
		{
			GameObject target = targetIdentity.GetTargetObject ();
			if (target != null && target.tag == "Enemy" && Vector3.Distance (transform.position, target.transform.position) <= 2f)
			{
				if (Input.GetButtonUp ("Fire1") || overrideInput.GetButtonUp (OverrideInput.ButtonName.KeyAttack))
				{
					GetComponent<СharacteristicsHero> ().Attack (target, "indefinitely");
				}
				if (overrideInput.GetButtonUp (OverrideInput.ButtonName.KeyAttackSpell))
				{
					GetComponent<СharacteristicsHero> ().Attack (target, "toBattle");
				}
			}
		}
	}
}
