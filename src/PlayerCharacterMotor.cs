using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class PlayerCharacterMotor : MonoBehaviour
{
	// Can the player jump?
	public bool canJump = false;

	// Invert y-axis movement (camera)?
	public bool invert = false;




	public Transform viewCamera; // Camera transform
	public uint mode = 1; // movement mode: 0 - sneak, 1 - move, 2 - move fast
	public uint[] speed = { 1, 2, 4 }; // speed for modes: slow, normal, fast
	public uint[] rotationSpeed = { 1, 2, 3 }; // speed for modes: slow, normal, fast

	public float maxForwardDegree = 1.0f; // the maximum value of the speed forward
	public float maxSidewaysDegree = 0.75f; // the maximum value of the speed sideways
	public float maxBackwardsDegree = 0.5f; // the maximum value of the speed backwards

	public float minVelocityDegree = 0.001f; // the minimum value of the real speed
	public float maxVelocityAccel = 0.02f; // the maximum value of the speed acceleration
	public float maxVelocityBrake = 0.05f; // the maximum value of the speed braking
	public uint maxDirectionChange = 20; // the maximum value of the change of direction

	public float gravity = 10.0f;
	public float jumpHeight = 1.0f;


	// camera setting
	public float minimumX = -60F;
	public float maximumX =  60F;

	public float minimumY = -40F;
	public float maximumY =  60F;

	public float sensitivityX = 10f;
	public float sensitivityY = 10f;

	private float curRotationX = 0.0f;
	private float curRotationY = 0.0f;

	Quaternion originalRotation;
	Quaternion qCam;
	//end



	// head setting
	public Transform Head; 


	Quaternion originalRotHead;
	Quaternion qHead;

	public float minheadX = -15F;
	public float maxheadX = 15F;

	public float minheadY = -15F;
	public float maxheadY = 15F;

	float xHead = 0F;
	float yHead = 0F;

	float curXhead = 0.0f;
	float curYhead = 0.0f;

	public float maxRotAngle = 90f;

	// end head setting



	// body setting
	float curBodyX = 0f;


	public float minbody = -30f;
	public float maxbody = 30f;


	Quaternion originalBody;
	Quaternion qBody;
	// end body setting

	CharacterController controller; // for Movement realization
	float velocity = 0.0f; // current velocity
	Vector3 direction = Vector3.zero; // direction movement








	Vector3 dView; // vector ddirection old camera
	Vector3 dHead; // vector ddirection old head
	Vector3 dChar; // vector ddirection old body
	Vector3 dForward; // vector ddirection new body for moving






	// angle between directions
	static float AngleAroundAxis (Vector3 dirA, Vector3 dirB, Vector3 axis) {
		// Project A and B onto the plane orthogonal target axis
		dirA = dirA - Vector3.Project (dirA, axis);
		dirB = dirB - Vector3.Project (dirB, axis);
		
		// Find (positive) angle between A and B
		float angle = Vector3.Angle (dirA, dirB);
		
		// Return angle multiplied with 1 or -1
		return angle * (Vector3.Dot(axis, Vector3.Cross (dirA, dirB)) < 0 ? -1 : 1);
	}

	// Changing mode movement - "SneakOn", "SpeedOn"
	void SpeedModify()
	{
		if(PlayerControls.IsHold(PlayerControls.Key.speedOn))
		{
			mode = 2;
		}
		else if(PlayerControls.IsHold(PlayerControls.Key.sneakOn))
		{
			mode=0;
		}
		else
		{
			mode=1;
		}
	}

	// delta angle
	public static float ClampAngle (float angle, float min, float max) {
		if (angle < -360F) {angle += 360F;}
		if (angle > 360F) {angle -= 360F;}
		if (angle < min) {return angle - min;}
		if (angle > max) {return angle - max;}
		return 0;
	}

	/// <summary>
	/// One step of wrapping only, so an angle beyond ±540 stays outside [-180, 180].
	/// </summary>
	public static void ClampAngle180 (ref float angle) {
		if(angle > 180)  {
			angle = angle - 360;
		}
		if (angle < -180)  {
			angle = angle + 360;
		}
	}

	// direction of the "Right" direction
	private Vector3 ToRight(Vector3 dir) { 
		dir.x += dir.z;
		dir.z = dir.x - dir.z;
		dir.x -= dir.z;
		dir.z = -dir.z;
		return dir;
	}

	// direction of the "Left" direction
	private Vector3 ToLeft(Vector3 dir) {
		dir.x += dir.z;
		dir.z = dir.x - dir.z;
		dir.x -= dir.z;
		dir.x = -dir.x;
		return dir;
	}


	void Awake ()
	{
		controller = GetComponent<CharacterController>();

		// These starting rotations are the bases that qCam, qHead and qBody are multiplied onto
		// every frame. viewCamera and Head must be assigned before Awake.
		originalRotation = viewCamera.localRotation;
		qCam = Quaternion.identity;

		// initialize head
		originalRotHead = Head.transform.localRotation;
		qHead = Quaternion.identity;

		// initialize body
		originalBody = transform.rotation;
		qBody = Quaternion.identity;
	}

	/// <summary>
	/// Adds scaled mouse deltas to the camera angles and clamps them. It hands back through the
	/// refs only the overflow past the limits, 0 when inside, and returns true if either axis
	/// overflowed.
	/// </summary>
	private bool RotateCamera(ref float rotationX, ref float rotationY)
	{
		rotationX *= sensitivityX;
		rotationY *= sensitivityY;
		
		if (invert)
			rotationY = -rotationY;

		curRotationX += rotationX;
		curRotationY += rotationY;
		
		rotationX = ClampAngle(curRotationX, minimumX, maximumX);
		rotationY = ClampAngle(curRotationY, minimumY, maximumY);

		bool rotation = rotationX != 0 || rotationY != 0;
		if ( rotation )
		{
			curRotationX -= rotationX;
			curRotationY -= rotationY;
		}

		// Axes are re-expressed in camera space on every call because qCam is applied as a local
		// rotation.
		Vector3 xAxis = viewCamera.InverseTransformDirection(transform.up);
		Vector3 yAxis = viewCamera.InverseTransformDirection(transform.right);

		qCam = Quaternion.AngleAxis(curRotationX, xAxis) * Quaternion.AngleAxis(curRotationY, yAxis);
		return rotation;
	}


	/// <summary>
	/// Same as the camera but unscaled. It receives only the camera's overflow and passes on its
	/// own.
	/// </summary>
	private bool RotateHead(ref float rotationX, ref float rotationY)
	{
		curXhead += rotationX;
		curYhead += rotationY;
		
		rotationX = ClampAngle(curXhead, minheadX, maxheadX);
		rotationY = ClampAngle(curYhead, minheadY, maxheadY);
		
		bool rotation = rotationX != 0 || rotationY != 0;
		if ( rotation )
		{
			curXhead -= rotationX;
			curYhead -= rotationY;
		}
		
		Vector3 xAxis = Head.InverseTransformDirection(transform.up);
		Vector3 yAxis = Head.InverseTransformDirection(transform.right);
		
		qHead = Quaternion.AngleAxis(curXhead, xAxis) * Quaternion.AngleAxis(curYhead, yAxis);
		return rotation;
	}

	/// <summary>
	/// Body yaw has no limit, and curBodyX is never wrapped.
	/// </summary>
	private void RotateBody(ref float rotationX)
	{
		curBodyX += rotationX;
		qBody = Quaternion.AngleAxis(curBodyX, transform.up);
			
	}


	void LateUpdate ()
	{
		VRCamera vrCamera = GameObject.Find("VR_Camera").GetComponent<VRCamera>();

		dView = viewCamera.transform.forward;
		dHead = Head.transform.forward;
		dChar = transform.forward;

		// Uses the camera's facing with the body's vertical part, read before this frame's
		// rotations, so movement follows last frame's view.
		dForward = dView;
		dForward.y = dChar.y;


		float rotationX = PlayerControls.State(PlayerControls.Axis.MouseX);
		float rotationY = PlayerControls.State(PlayerControls.Axis.MouseY);

		// Move cameras if is move mouse
		if ( rotationX != 0 || rotationY != 0 )
		{
			// Order matters. Each call leaves only its overflow in the refs, so the head turns
			// once the camera is clamped, and the body once the head is.
			RotateCamera(ref rotationX, ref rotationY); 
			RotateHead(ref rotationX, ref rotationY);
			RotateBody(ref rotationX); 
		}



		// Rebuilt from the stored originals each frame rather than accumulated, so rounding does
		// not pile up.
		viewCamera.localRotation = originalRotation * qCam;
		Head.transform.localRotation = originalRotHead * qHead;
		transform.rotation = originalBody * qBody;

		// Move Character
		MovingCharacter(dForward);
	}
  


	/// <summary>
	/// While a movement key is held, velocity starts from the controller's real speed over the mode's
	/// speed and rises by maxVelocityAccel. With no key it falls by maxVelocityBrake, not past 0, along
	/// the last movement direction until under minVelocityDegree, then becomes 0.
	/// </summary>
	void MovingCharacter (Vector3 forwardDirection) {



		Vector3 d = direction.normalized;
		
		if(PlayerControls.IsMoving()) {
			velocity = controller.velocity.magnitude / speed[mode];
			Vector3 dFrontal = Vector3.zero;
			if(PlayerControls.IsActive(PlayerControls.Axis.moveFrontal)) { // vertical movement
				if(PlayerControls.IsPositive(PlayerControls.Axis.moveFrontal)) {
					dFrontal = forwardDirection;
				} else if(PlayerControls.IsNegative(PlayerControls.Axis.moveFrontal)) {
						dFrontal = -forwardDirection;
				}
				velocity += maxVelocityAccel;
				float maxDegree = PlayerControls.IsNegative(PlayerControls.Axis.moveFrontal) ? maxBackwardsDegree : maxForwardDegree;
				if(velocity > maxDegree) {
					velocity = maxDegree;
				}
			}
			Vector3 dSide = Vector3.zero;
			if(PlayerControls.IsActive(PlayerControls.Axis.moveSide)) { // horizontal displacement
				if(PlayerControls.IsPositive(PlayerControls.Axis.moveSide)) {
					dSide = ToRight(forwardDirection);
				} else if(PlayerControls.IsNegative(PlayerControls.Axis.moveSide)) {
						dSide = ToLeft(forwardDirection);
				}
				velocity += maxVelocityAccel;
				if(velocity > maxSidewaysDegree) {
					velocity = maxSidewaysDegree;
				}
			}
			d = dFrontal + dSide;
			if(dFrontal == Vector3.zero || dSide == Vector3.zero) { // direction allows only forward-back or right-left
				d = d.normalized * d.sqrMagnitude;
			}
			direction = d;
		} else {
			velocity = (Mathf.Abs(velocity) < minVelocityDegree) ? 0 : (velocity > 0) ? Mathf.Max(velocity - maxVelocityBrake, 0) : Mathf.Min(velocity + maxVelocityBrake, 0);
		}
		// Mode is read after velocity, so sneak or run applies in this same frame.
		SpeedModify();
		
		// mode indexes speed and must stay 0..2. Example: velocity 1 in mode 2 gives 4 units per
		// second.
		controller.Move(d.normalized * velocity * speed[mode] * Time.deltaTime);
	}

}
