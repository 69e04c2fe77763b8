// Replacement for the EasyTouch joystick, written from its callers in src/: the host holds the joystick at
// an axis and releases it, and the joystick raises the static move events while it is enabled on an active
// object. Nothing is drawn: speed and visible are only held.
using UnityEngine;

public class MovingJoystick {
	public string joystickName;
	public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour {
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveHandler On_JoystickMoveEnd;

	public Vector2 speed;
	public bool visible = true;

	/// <summary>The finger holds the joystick at this axis.</summary>
	public void Hold(Vector2 axis) {
		if (isActiveAndEnabled) On_JoystickMove?.Invoke(new MovingJoystick { joystickName = name, joystickAxis = axis });
	}

	public void Release() {
		if (isActiveAndEnabled) On_JoystickMoveEnd?.Invoke(new MovingJoystick { joystickName = name });
	}
}
