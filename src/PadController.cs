using UnityEngine;

/// <summary>
/// Reads gamepad 1 into a ControllerPacket each frame. Input names follow the Android layout of
/// a common pad: left stick "joystick 1 axis X"/"axis Y", right stick "axis 3"/"axis 4", d-pad
/// "axis 5"/"axis 6", triggers "axis 7" (left) and "axis 8" (right); buttons "joystick 1 button
/// N" with A 0, B 1, X 2, Y 3, LB 4, RB 5, left stick 8, right stick 9, start 10 (the pause
/// button BattleSceneManager reads). Sticks and d-pad: up is positive.
/// </summary>
public class PadController : MonoBehaviour
{
	private const string LEFT_X = "joystick 1 axis X";
	private const string LEFT_Y = "joystick 1 axis Y";
	private const string RIGHT_X = "joystick 1 axis 3";
	private const string RIGHT_Y = "joystick 1 axis 4";
	private const string DPAD_X = "joystick 1 axis 5";
	private const string DPAD_Y = "joystick 1 axis 6";
	private const string LEFT_TRIGGER = "joystick 1 axis 7";
	private const string RIGHT_TRIGGER = "joystick 1 axis 8";

	private ControllerPacket packet = new ControllerPacket();

	void Update()
	{
		packet.leftStickX = Input.GetAxis(LEFT_X);
		packet.leftStickY = Input.GetAxis(LEFT_Y);
		packet.rightStickX = Input.GetAxis(RIGHT_X);
		packet.rightStickY = Input.GetAxis(RIGHT_Y);
		packet.leftTrigger = Input.GetAxis(LEFT_TRIGGER);
		packet.rightTrigger = Input.GetAxis(RIGHT_TRIGGER);

		packet.butA = Button(0);
		packet.butB = Button(1);
		packet.butX = Button(2);
		packet.butY = Button(3);
		packet.leftTop = Button(4);
		packet.rightTop = Button(5);
		packet.leftAsDown = Button(8);
		packet.rightAsDown = Button(9);
		packet.pause = Button(10);

		float dpadX = Input.GetAxis(DPAD_X);
		float dpadY = Input.GetAxis(DPAD_Y);
		packet.up = dpadY > 0.5f;
		packet.down = dpadY < -0.5f;
		packet.right = dpadX > 0.5f;
		packet.left = dpadX < -0.5f;
	}

	private static bool Button(int index)
	{
		return Input.GetKey("joystick 1 button " + index);
	}

	public float getAnalog(ControllerAnalogs analog)
	{
		switch(analog)
		{
			case ControllerAnalogs.LEFTX: return packet.leftStickX;
			case ControllerAnalogs.LEFTY: return packet.leftStickY;
			case ControllerAnalogs.RIGHTX: return packet.rightStickX;
			case ControllerAnalogs.RIGHTY: return packet.rightStickY;
			case ControllerAnalogs.LEFTTRIGGER: return packet.leftTrigger;
			case ControllerAnalogs.RIGHTTRIGGER: return packet.rightTrigger;
			default: return 0f;
		}
	}

	public bool isPressed(ControllerButtons button)
	{
		switch(button)
		{
			case ControllerButtons.LAS_BUTTON: return packet.leftAsDown;
			case ControllerButtons.RAS_BUTTON: return packet.rightAsDown;
			case ControllerButtons.BUTX: return packet.butX;
			case ControllerButtons.BUTY: return packet.butY;
			case ControllerButtons.BUTA: return packet.butA;
			case ControllerButtons.BUTB: return packet.butB;
			case ControllerButtons.UP: return packet.up;
			case ControllerButtons.DOWN: return packet.down;
			case ControllerButtons.LEFT: return packet.left;
			case ControllerButtons.RIGHT: return packet.right;
			case ControllerButtons.LEFTTOP: return packet.leftTop;
			case ControllerButtons.RIGHTTOP: return packet.rightTop;
			case ControllerButtons.PAUSE: return packet.pause;
			default: return false;
		}
	}
}
