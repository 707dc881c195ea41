/*
 * Samples Unity's input each FixedUpdate into two static arrays that other scripts read through
 * the static query methods. Each axis value and button state is stored at the index of its enum
 * value, so the name arrays must stay in the same order as Axis and Key. The arrays exist only
 * after Awake runs, so queries made earlier find them null.
 */
using UnityEngine;

public class PlayerControls : MonoBehaviour {


	private static float[] axises;
	private static uint[] keys;

	public enum Axis { moveSide = 0, moveFrontal = 1, MouseX = 2, MouseY = 3 }
	public enum Key { forward = 0, back = 1, strafeLeft = 2, strafeRight = 3, speedOn = 4, sneakOn = 5 }
	enum KeyState { No = 0, Press = 1, Hold = 2, Release = 3 }

	public readonly uint NumAxises = (uint)Axis.MouseY + 1;
	public readonly uint NumActions = (uint)Key.sneakOn + 1;

	static string[] NameAxises = { "Horizontal", "Vertical", "Mouse X", "Mouse Y" };
	static string[] NameActions = { "Forward", "Backward", "StrafeLeft", "StrafeRight", "SpeedOn", "SneakOn" };




	void Awake () 
	{
		keys = new uint[NumActions];
		axises = new float[NumAxises];
	}



	void FixedUpdate () 
	{
		uint i = 0;
		foreach(string ax in NameAxises) 
		{
			axises[i] = Input.GetAxis(ax);
			i++;
		}
		i=0;
		foreach(string act in NameActions) 
		{
			// The state is rebuilt from scratch each step, and the else-if order means a button
			// pressed this step counts as Press, not Hold, so IsHold stays false on its first
			// step.
			keys[i] = (uint)KeyState.No;
			if (Input.GetButtonDown(act))
				keys[i] = (uint)KeyState.Press;
			else if (Input.GetButton(act))
				keys[i] = (uint)KeyState.Hold;
			else if (Input.GetButtonUp(act))
				keys[i] = (uint)KeyState.Release;
			i++;
		}
	}



	// Axises
	public static bool IsActive (Axis ax) { return(axises[(uint)ax]!=0); }
	public static bool IsPositive (Axis ax) { return(axises[(uint)ax]>0); }
	public static bool IsNegative (Axis ax) { return(axises[(uint)ax]<0); }
	public static float State (Axis ax) { return(axises[(uint)ax]); }



	// Keys
	public static bool IsActive (Key action) { return( keys[(uint)action] != (uint)KeyState.No ); }
	public static bool IsPress (Key action) { return( keys[(uint)action] == (uint)KeyState.Press ); }
	public static bool IsHold (Key action) { return( keys[(uint)action] == (uint)KeyState.Hold ); }
	public static bool IsRelease (Key action) { return( keys[(uint)action] == (uint)KeyState.Release ); }


	// Check movement
	public static bool IsMoving()
	{
		// Only indices 0 to 3 are checked, which are the four movement keys; any state other than
		// No, including Release, counts as moving.
		for(uint i=0; i<4; i++) 
		{
			if(keys[i] != (uint)KeyState.No) 
			{
				return true;
			}
		}
		return false;
	}
}
