/*
 * Plays the Mechanic's walk, carry and idle animations from events of the joystick named
 * "Move_Turn_Joystick", picking the tyre-carrying clips while the static istyreinhand flag is set.
 * On tyre levels, Update shows or hides the in-hand tyre to match that flag each frame. Handlers
 * are attached in OnEnable and detached on disable or destroy.
 */
using UnityEngine;

public class JoyStickHandler : MonoBehaviour {

	public bool tyrelevel;
	public Transform Mechanic;
	public Transform inhandtyre;
	public Transform inhandtyrecomplete;
	/// <summary>
	/// Static, so every instance shares one value, and each Start resets it to false.
	/// </summary>
	public static bool istyreinhand;

	// Use this for initialization
	void Start () {
		// Assumes the parent has a child named "Move_Turn_Joystick" with an EasyJoystick.
		transform.parent.FindChild("Move_Turn_Joystick").GetComponent<EasyJoystick>().speed.x=50f;
		transform.parent.FindChild("Move_Turn_Joystick").GetComponent<EasyJoystick>().speed.y=30f;
		istyreinhand=false;
	}
	
	// Update is called once per frame
	void Update () {
		if(tyrelevel)
		{
			if(istyreinhand)
			{
				inhandtyre.gameObject.SetActive(true);
			}
			else{
				inhandtyre.gameObject.SetActive(false);
			}
		}
	}
	void OnEnable() {
		EasyJoystick.On_JoystickMove += On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd += On_JoystickMoveEnd;
	}
	
	void OnDisable() {
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}
	
	/// <summary>
	/// Removing an already detached handler does nothing, so repeating the OnDisable removal is
	/// harmless.
	/// </summary>
	void OnDestroy() {
		EasyJoystick.On_JoystickMove -= On_JoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= On_JoystickMoveEnd;
	}
	
	void On_JoystickMoveEnd(MovingJoystick move) {
		if(move.joystickName == "Move_Turn_Joystick")
		{
			if(!istyreinhand)
			{
				Mechanic.GetComponent<Animation>().CrossFade("Idle");
			}
			else
			{
				Mechanic.GetComponent<Animation>().CrossFade("TyreIdleStanding");
			}
		}
	}

	void On_JoystickMove(MovingJoystick move) {
		if(move.joystickName == "Move_Turn_Joystick")
		{
			// Every nonzero y reaches one of these branches, and each picks the same clip; y
			// exactly 0 leaves the current animation playing.
			if(Mathf.Abs(move.joystickAxis.y)>0 && Mathf.Abs(move.joystickAxis.y)<0.5)
			{
				if(!istyreinhand)
				{
					Mechanic.GetComponent<Animation>().CrossFade("Walk");
				}
				else
				{
					Mechanic.GetComponent<Animation>().CrossFade("TyreCarry");
				}
			}
			else if(move.joystickAxis.y>=0.5)
			{
				if(!istyreinhand)
				{
					Mechanic.GetComponent<Animation>().CrossFade("Walk");
				}
				else
				{
					Mechanic.GetComponent<Animation>().CrossFade("TyreCarry");
				}
			}	
			else if(move.joystickAxis.y<0)
			{
				if(!istyreinhand)
				{
					Mechanic.GetComponent<Animation>().CrossFade("Walk");
				}
				else
				{
					Mechanic.GetComponent<Animation>().CrossFade("TyreCarry");
				}
			}
		}
	}
}
