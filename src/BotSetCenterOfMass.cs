/*
 * At Start, copies a marker's local position into target's center of mass.
 */
using UnityEngine;

public class BotSetCenterOfMass : MonoBehaviour
{
	public Rigidbody target;
	public Transform centerOfMass;
	
	void Start ()
	{
		target.centerOfMass = centerOfMass.localPosition;	
	}
}
