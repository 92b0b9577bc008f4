/*
 * Base for bot drive systems: it holds throttle and steer inputs, socket transforms and weight
 * settings, and runs the base update only while throttle is nonzero.
 */
using UnityEngine;

public class BotMovementSystem : BotComponent
{
	public delegate void InitializeMovementSystem();
	public event InitializeMovementSystem OnInitializeMovementSystem;

	public float topSpeed;
    public Transform[] frontSockets;
    public Transform[] rearSockets;
    public Transform centerSocket;
    public Transform frontSingleSocket;
    public Transform rearSingleSocket;

	protected float throttle;
	public float Throttle
	{
		get {return throttle;}
		set 
		{	
			// Without a functional core, any throttle input is stored as 0, which also stops
			// Update from calling the base update.
			if (Core != null && Core.IsFuntional)
				throttle = value; 
			else
				throttle = 0;
		}
	}
	
	protected float steer;
	public float Steer
	{
		get {return steer;}
		set 
		{
			if (Core != null && Core.IsFuntional)
				steer = value;
			else
				steer = 0;
		}
	}

    public float overweightSpeedValue = 0.6f;
    public float weightCapacity = 1000;

    protected bool canMove;
	protected bool canSteer;
	
	protected Rigidbody m_rigidbody;
    protected Vector3 m_relative_velocity;

    /// <summary>
    /// Raises OnInitializeMovementSystem for its subscribers.
    /// </summary>
    public void Initialize()
    {
        OnInitializeMovementSystem();
    }

	public override void Update ()
	{
		if (throttle != 0)
			base.Update();
	}

	public void SetRigidbody(Rigidbody body)
	{
		m_rigidbody = body;
	}
}
