/*
 * Turns player input into driving and weapon commands for the bot in ControlledCore. Each OnGUI
 * pass computes steer and throttle from device tilt or from the on-screen sticks and writes them
 * to the bot's movement system. It then maps keys and gamepad buttons to five weapon slots. Weapon
 * input does not reach the bot directly: it sends OnPress to the matching battle-scene activation
 * button, so keys and pad take the same path as a touch. ActivatePiece and DeactivatePiece forward
 * a slot index to the bot. Only one instance is kept.
 */
using UnityEngine;
using Battlebrains;

public class InputHandler : MonoBehaviour
{
	public static InputHandler instance;
	public JoystickNGUI throttleStick;
	public JoystickNGUI steerStick;
	
	public BotCore ControlledCore;
	
	public PadController padController;

	private float steer;
	private float acc;
	private float throttle;
	private float speed = 1;
	/// <summary>
	/// Tilt at or below this magnitude counts as no steering.
	/// </summary>
	private float steerThreshold = 0.15f;
	
	/// <summary>
	/// A latch for each slot, so a held trigger or button fires activate once and deactivate once
	/// instead of every frame.
	/// </summary>
	private bool joystickWeapon0 = false;
	private bool joystickWeapon1 = false;
	private bool joystickWeapon2 = false;
	private bool joystickWeapon3 = false;
	private bool joystickWeapon4 = false;
	
	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		if(GameSettings.instance.controlScheme == GameSettings.ControlScheme.JoystickAccelerometer)
		{
			// In tilt mode the steer stick is unused. If one stick object serves both roles, its
			// scale.x is set to 0; otherwise the steer stick is destroyed.
			if(steerStick == throttleStick)
			{
				steerStick.scale.x = 0.0f;
			}
			else
			{
				Destroy(steerStick.gameObject);
			}
		}
	}

	void OnGUI ()
	{
		if(GameSettings.instance.controlScheme == GameSettings.ControlScheme.JoystickAccelerometer)
		{
			steer = 0;
			acc = Input.acceleration.x;
			
			if(Mathf.Abs(acc) > steerThreshold)
			{
				steer = acc * speed;
			}
			// In tilt mode throttle equals the steering magnitude, so the bot only moves while the
			// device is tilted. Acc 0.1 gives steer 0 and throttle 0, and acc -0.5 gives steer
			// -0.5 and throttle 0.5.
			throttle = Mathf.Abs(steer);
		}
		else
		{
			float negativeTresholdForward = 0;
			steer = steerStick.JoystickInput().x;
			if(Mathf.Abs(steer) > 0.4f)
			{
				negativeTresholdForward = 0.4f;
			}
			// The magnitude comes from the stick's y, and the sign from y plus a bias. When
			// |steer| > 0.4, the bias is 0.4 times the sign of last frame's throttle
			// (Mathf.Sign(0) is 1). So with previous throttle 0.6 and y -0.2, the sign is +1 and
			// throttle is 0.2.
			throttle = Mathf.Abs(throttleStick.JoystickInput().y) * Mathf.Sign(throttleStick.JoystickInput().y+ negativeTresholdForward*Mathf.Sign(throttle));
		}
		
		
		if(ControlledCore)
		{
			if(ControlledCore.movementSystem)
			{
				ControlledCore.movementSystem.Throttle = throttle;
				ControlledCore.movementSystem.Steer = steer;
			}
			
			// Either trigger above 0.01 activates slot 0. Release needs both triggers at or below
			// 0.01, or the key released.
			if(Input.GetKeyDown(KeyCode.Keypad5) || Input.GetKeyDown(KeyCode.K) || (!joystickWeapon0 && (padController.getAnalog(ControllerAnalogs.RIGHTTRIGGER) > 0.01f || padController.getAnalog(ControllerAnalogs.LEFTTRIGGER) > 0.01f)))
			{
				joystickWeapon0 = true;
				KeyboardActivatePiece(0);
			}
			if(Input.GetKeyUp(KeyCode.Keypad5) || Input.GetKeyUp(KeyCode.K) || (joystickWeapon0 && padController.getAnalog(ControllerAnalogs.RIGHTTRIGGER) <= 0.01f && padController.getAnalog(ControllerAnalogs.LEFTTRIGGER) <= 0.01f))
			{
				joystickWeapon0 = false;
				KeyboardDeactivatePiece(0);
			}
			if(Input.GetKeyDown(KeyCode.Keypad8) || Input.GetKeyDown(KeyCode.I) || (!joystickWeapon1 && padController.isPressed(ControllerButtons.BUTY)))
			{
				joystickWeapon1 = true;
				KeyboardActivatePiece(1);
			}
			if(Input.GetKeyUp(KeyCode.Keypad8) || Input.GetKeyUp(KeyCode.I) || (joystickWeapon1 && !padController.isPressed(ControllerButtons.BUTY)))
			{
				joystickWeapon1 = false;
				KeyboardDeactivatePiece(1);
			}
			if(Input.GetKeyDown(KeyCode.Keypad2) || Input.GetKeyDown(KeyCode.M) || (!joystickWeapon2 && padController.isPressed(ControllerButtons.BUTA)))
			{
				joystickWeapon2 = true;
				KeyboardActivatePiece(2);
			}
			if(Input.GetKeyUp(KeyCode.Keypad2) || Input.GetKeyUp(KeyCode.M) || (joystickWeapon2 && !padController.isPressed(ControllerButtons.BUTA)))
			{
				joystickWeapon2 = false;
				KeyboardDeactivatePiece(2);
			}
			if(Input.GetKeyDown(KeyCode.Keypad4) || Input.GetKeyDown(KeyCode.J) || (!joystickWeapon3 && padController.isPressed(ControllerButtons.BUTX)))
			{
				joystickWeapon3 = true;
				KeyboardActivatePiece(3);
			}
			if(Input.GetKeyUp(KeyCode.Keypad4) || Input.GetKeyUp(KeyCode.J) || (joystickWeapon3 && !padController.isPressed(ControllerButtons.BUTX)))
			{
				joystickWeapon3 = false;
				KeyboardDeactivatePiece(3);
			}
			if(Input.GetKeyDown(KeyCode.Keypad6) || Input.GetKeyDown(KeyCode.L) || (!joystickWeapon4 && padController.isPressed(ControllerButtons.BUTB)))
			{
				joystickWeapon4 = true;
				KeyboardActivatePiece(4);
			}
			if(Input.GetKeyUp(KeyCode.Keypad6) || Input.GetKeyUp(KeyCode.L) || (joystickWeapon4 && !padController.isPressed(ControllerButtons.BUTB)))
			{
				joystickWeapon4 = false;
				KeyboardDeactivatePiece(4);
			}
		}
	}
	
	void KeyboardActivatePiece(int index)
	{
		// Goes through the on-screen button. DontRequireReceiver stops an error when the button
		// has no OnPress handler.
		BattleSceneManager.instance.activationButtons[index].SendMessage("OnPress",true,SendMessageOptions.DontRequireReceiver );
	}
	
	void KeyboardDeactivatePiece(int index)
	{
		BattleSceneManager.instance.activationButtons[index].SendMessage("OnPress",false,SendMessageOptions.DontRequireReceiver );
	}
	
	public void ActivatePiece(int index)
	{
		ControlledCore.ActivatePiece(index);
	}
	
	public void DeactivatePiece(int index)
	{
		ControlledCore.DeactivatePiece(index);
	}
	
	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}
}
