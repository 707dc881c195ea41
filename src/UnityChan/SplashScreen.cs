/*
 * Offers NextLevel, which loads the build scene following the current one.
 */
using UnityEngine;

namespace UnityChan{

	[ExecuteInEditMode]
	public class SplashScreen : MonoBehaviour {

		private void NextLevel(){
			Application.LoadLevel (Application.loadedLevel + 1);
		}

	}
}
