/*
 * Swings a hinge spring to targetAngle on activation, optionally after a delay. It returns the
 * spring to baseAngle after duration or on deactivation.
 */
using UnityEngine;

public class BotSwitchSpringAngle : MonoBehaviour
{
	JointSpring spring;
	public HingeJoint target;
    public Vector3 axis;
	public float baseAngle = -5;

    public float targetAngle = 90.0f;
    public float duration = 0.15f;

    public float delay;

    public bool resetOnDeactivate;

	void Start()
	{
		spring = target.spring;
		ResetAngle();
	}
		
	void OnActivate()
	{
		if (target)
		{
            if ( delay == 0 )
            	ChangeAngle();
            else
                Invoke("ChangeAngle", delay);
		}
	}
	
	void ChangeAngle()
	{
        if (target == null)
        {
            CancelInvoke();
            return;
        }

		spring.targetPosition = targetAngle;
		// JointSpring is a struct, so the edited copy has to be assigned back.
		target.spring = spring;
		
		// With duration 0, the angle holds until a reset.
		if (duration > 0)
			Invoke("ResetAngle", duration);
	}
	
	void ResetAngle()
	{
        // Also cancels a delayed swing that is still pending.
        CancelInvoke("ChangeAngle");
		spring.targetPosition = baseAngle;
		if (target)
			target.spring = spring;
	}

    void OnDeactivate()
    {
        if (resetOnDeactivate)
            ResetAngle();
    }
}
