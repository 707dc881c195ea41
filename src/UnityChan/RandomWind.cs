/*
 * Each frame sets the same springForce on every SpringBone from the SpringManager: a small x-only
 * push from Perlin noise over time, about 0 to 0.005, or zero when the on-screen toggle turns wind
 * off.
 */
using UnityEngine;

namespace UnityChan
{
	public class RandomWind : MonoBehaviour 
	{
		private SpringBone[] springBones;
		public bool isWindActive = true;

		// Use this for initialization
		void Start () 
		{
			springBones = GetComponent<SpringManager>().springBones;
		}
		
		// Update is called once per frame
		void Update () 
		{
			Vector3 windVec = Vector3.zero;
			if (isWindActive)
			{
				windVec = new Vector3(Mathf.PerlinNoise(Time.time,0)*0.005f,0,0);
			}

			for (int i = 0; i < springBones.Length; i++)
			{
				springBones[i].springForce = windVec;
			}
		}

		void OnGUI()
		{
			Rect buttonRect = new Rect(10,Screen.height-40,400,30);
			isWindActive =  GUI.Toggle(buttonRect,isWindActive,"Random Wind");
		}

	}
}
