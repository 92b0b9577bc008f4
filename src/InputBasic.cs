/*
 * Names for a game controller's analog axes and its digital buttons.
 */
using UnityEngine;

public enum ControllerAnalogs
{
	LEFTX,
	LEFTY,
	RIGHTX,
	RIGHTY,
	LEFTTRIGGER,
	RIGHTTRIGGER
}

public enum ControllerButtons
{
	LAS_BUTTON,
	RAS_BUTTON,
	BUTX,BUTY,BUTA,BUTB,
	UP, DOWN, LEFT, RIGHT,
	LEFTTOP, RIGHTTOP, PAUSE
}
