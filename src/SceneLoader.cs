/*
 * Draws a box with Next and Back buttons that cycle through build scenes from index 1 up, skipping
 * scene 0 both ways; Back from scene 1 goes to the last scene, and Next from the last goes to 1.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour
{
	void OnGUI()
	{
		GUI.Box(new Rect(10,Screen.height - 100,100,90),"Change Scene");

		if(GUI.Button (new Rect(20,Screen.height - 70,80,20),"Next")) 
		{ 
			LoadNextScene();
		}
		
		if(GUI.Button (new Rect(20,Screen.height - 40,80,20),"Back")) 
		{
			LoadPreScene();
		}
	}
	
	void LoadPreScene () 
	{	
		int preSceneNum = Application.loadedLevel - 1;
		
		if (preSceneNum < 1)
		{
			preSceneNum = Application.levelCount - 1;
		}
		
		Application.LoadLevel(preSceneNum);
	}
	
	void LoadNextScene () 
	{
		int nextSceneNum = Application.loadedLevel + 1;
		
		if (nextSceneNum >= Application.levelCount)
		{
			nextSceneNum = 1;
		}
		
		Application.LoadLevel(nextSceneNum);
	}
}
