// Stand-in for the engine's Character Controllers standard assets the scripts use: MouseLook,
// CharacterMotor and FPSInputController (with the game's netMov and canControl).
using UnityEngine;

/// <summary>Turns its object with the mouse: yaw with Mouse X, or pitch with Mouse Y.</summary>
public class MouseLook : MonoBehaviour
{
	public enum RotationAxes { MouseXAndY, MouseX, MouseY }
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15f;
	public float sensitivityY = 15f;
	public float minimumY = -60f;
	public float maximumY = 60f;
	float rotationY;

	public void Update()
	{
		if (axes != RotationAxes.MouseY)
			transform.Rotate(0, Input.GetAxis("Mouse X") * sensitivityX, 0);
		if (axes != RotationAxes.MouseX)
		{
			rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, minimumY, maximumY);
			transform.localEulerAngles = new Vector3(-rotationY, transform.localEulerAngles.y, 0);
		}
	}
}

/// <summary>Walks the object's CharacterController along the given direction; no gravity.</summary>
[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	public bool canControl = true;
	public bool grounded = true;
	public float walkSpeed = 6f;
	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump;

	public void Update()
	{
		if (canControl)
			GetComponent<CharacterController>().Move(inputMoveDirection * walkSpeed * Time.deltaTime);
	}
}

/// <summary>Hands the player's input (from the network manager) to the CharacterMotor, in the
/// object's facing.</summary>
[RequireComponent(typeof(CharacterMotor))]
public class FPSInputController : MonoBehaviour
{
	public bool canControl = true;

	public void netMov(float horizontal, float vertical, bool jump)
	{
		var motor = GetComponent<CharacterMotor>();
		bool on = enabled && canControl;
		var direction = new Vector3(horizontal, 0, vertical);
		if (direction.magnitude > 1) direction = direction.normalized;
		motor.inputMoveDirection = on ? transform.rotation * direction : Vector3.zero;
		motor.inputJump = on && jump;
	}
}
