/*
 * Plain snapshot of one controller's input for a frame: analog stick axes, stick clicks, face
 * buttons, d-pad, bumpers, analog triggers and pause.
 */
using UnityEngine;


public class ControllerPacket
{
	public float	leftStickX;
	public float	leftStickY;
	public float	rightStickX;
	public float	rightStickY;
	public bool	leftAsDown;
	public bool	rightAsDown;

	public bool	butX	;
	public bool	butY	;
	public bool	butA	;
	public bool	butB	;

	public bool	up		;
	public bool	down	;
	public bool	left	;
	public bool	right	;

	public bool	leftTop		;
	public float leftTrigger;

	public bool rightTop		;
	public float rightTrigger	;

	public bool pause;
	
	/// <summary>
	/// MemberwiseClone copies every field, and all of them are value types, so the copy can be
	/// changed without touching the original.
	/// </summary>
	public ControllerPacket Copy()
	{
		return (ControllerPacket)MemberwiseClone();
	}
}
