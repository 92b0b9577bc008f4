/*
 * Drives a bot's rigidbody with wheel colliders and an optional scrolling track, building them
 * when the inherited initialize event fires. Each physics step then runs a fixed pipeline: ground
 * check, friction, drag, engine power, throttle force, steering rotation and graphics. The order
 * matters. CalculateState sets canMove and canSteer before they are read. CalculateEnginePower may
 * rewrite the inherited throttle before ApplyThrottle and the graphics read it. All stages share
 * m_relative_velocity, computed first each step. Engine sound pitch and volume come from callbacks
 * handed to AudioManager that read the same velocity.
 */
using System.Collections.Generic;
using Interfaces;
using UnityEngine;

public class BotWheelMovementSystem : BotMovementSystem
{

    /// <summary>
    /// Suspension travel given to every wheel collider that SetupWheel creates.
    /// </summary>
    private float suspensionRange = 0.1f;

    public Transform[] frontWheels;
    public Transform[] rearWheels;
    public Transform frontSingleWheel;
    public Transform rearSingleWheel;
    public Transform leftTrack;
    public Transform rearTrack;
    public Transform fullTrack;
    public Renderer fullTrackRenderer;

    private List<Wheel> wheels;
    /// <summary>
    /// Each SetupWheel call overwrites this, so it ends up as the last set-up tire's half-height,
    /// and every tire graphic spins with it.
    /// </summary>
    private float wheelRadius = 0f;
    /// <summary>
    /// WheelFrictionCurve is a struct, so each collider gets its own copy on assignment;
    /// UpdateFriction edits this one and reassigns it every step.
    /// </summary>
    private WheelFrictionCurve wfc;
    private List<Track> tracks;

    public AudioClip throttleSound;
    public float acceleration = 120f;
    private float engineForceValue;
    /// <summary>
    /// Ramps between 0 and engineForceValue, which is copied from acceleration at initialization.
    /// </summary>
    private float currentEnginePower;
    public float brakeFactor = 1f;
    public float suspensionDamper = 50f;
    public float suspensionSpringFront = 18500f;
    public float suspensionSpringRear = 9000f;
    public Vector3 dragMultiplier = new Vector3(2f, 5f, 1f);
    public Vector2 trackScrollingSpeed = new Vector2(0.2f, 0f);

    /// <summary>
    /// Index into fullTrackRenderer.materials of the material whose texture offset is scrolled.
    /// </summary>
    public int fullTrackMarerialIndex = 1;

    public bool autoThrottleOnSteering = true;
    public float minimumTurn = 10f;
    /// <summary>
    /// Upper bound of the speed-dependent turn limit, and also the visual steer angle in degrees at
    /// full steer.
    /// </summary>
    public float maximumTurn = 15f;


    public float minThrottlePitch = 0.1f;
    public float maxThrottlePitch = 1f;

    public override void OnEnable()
    {
        base.OnEnable();
        // Wheels are built only when the base system raises this event; OnDisable removes the
        // handler so re-enabling does not add it twice.
        OnInitializeMovementSystem += InitializeWheelSystem;
    }
    public override void OnDisable()
    {
        base.OnDisable();
        OnInitializeMovementSystem -= InitializeWheelSystem;
    }

    private void InitializeWheelSystem()
    {
        wheels = new List<Wheel>();
        tracks = new List<Track>();
        SetupWheelColliders();
        engineForceValue = acceleration;

        // The looping clip starts at zero volume, and the two registered callbacks then set its
        // pitch and volume from speed.
        if (throttleSound != null && AudioManager.instance)
        {
            AudioManager.instance.PlaySound(gameObject, cached_transform, throttleSound, 0f, true, true);
            AudioManager.instance.SetPitchUpdateEvent(gameObject, throttleSound, CalculateThrottlePitch);
            AudioManager.instance.SetVolumeUpdateEvent(gameObject, throttleSound, CalculateThrottleVolume);
        }
    }

    private void FixedUpdate()
    {

        if (m_rigidbody == null)
            return;
        if (Core == null) return;

        // Velocity in the core's local space: z is forward speed and x is sideways slip.
        m_relative_velocity = Core.cached_transform.InverseTransformDirection(m_rigidbody.velocity);

        CalculateState();
        UpdateFriction();
        UpdateDrag();
        CalculateEnginePower();
        ApplyThrottle();
        ApplySteering();
        UpdateWheelGraphics();

        // Passive energy is drawn every step, whether or not the bot moves.
        Core.SetEnergy(energyConsumptionPassive * Time.fixedDeltaTime);

    }                 //physics calculations happen here



    private void SetupWheelColliders()
    {
        SetupWheelFrictionCurve();
        for (int i = 0; i < frontWheels.Length; i++)
        {
            if (frontWheels[i] != null)
            {
                // Sockets are matched by index, so Core.frontMovementSockets needs an entry at
                // each index where frontWheels is non-null; the rear loop has the same
                // requirement.
                frontSockets[i].position = Core.frontMovementSockets[i].position;
                wheels.Add(SetupWheel(frontWheels[i], true));
            }
        }
        if (frontSingleWheel != null)
        {
            frontSingleSocket.position = Core.frontMovementSingleSocket.position;
            wheels.Add(SetupWheel(frontSingleWheel, true));
        }
        for (int i = 0; i < rearWheels.Length; i++)
        {
            if (rearWheels[i] != null)
            {
                rearSockets[i].position = Core.rearMovementSockets[i].position;
                wheels.Add(SetupWheel(rearWheels[i], false));
            }
        }
        if (rearSingleWheel != null)
        {
            rearSingleSocket.position = Core.rearMovementSingleSocket.position;
            wheels.Add(SetupWheel(rearSingleWheel, false));
        }

        if (fullTrack != null)
        {
            centerSocket.position = Core.centerMovementSocket.position;
            // Only the full track is set up, and it is tagged position 0, which SetupTrack and
            // UpdateWheelGraphics treat as the scrolling full track.
            tracks.Add(SetupTrack(fullTrack, 0));
        }
    }

    private void SetupWheelFrictionCurve()
    {
        wfc = new WheelFrictionCurve();
        // Starting values only; UpdateFriction replaces extremumValue and asymptoteValue every
        // step.
        wfc.extremumSlip = 1;
        wfc.extremumValue = 50;
        wfc.asymptoteSlip = 2;
        wfc.asymptoteValue = 25;
        wfc.stiffness = 1;

    }

    private Wheel SetupWheel(Transform wheelTransform, bool isFrontWheel)
    {
        var parent = new GameObject(wheelTransform.name + " Collider");
        parent.transform.position = wheelTransform.position;
        parent.transform.parent = transform;         //we do this, so the collider does not scale with the parent and will correspond to a consistent mesh
        parent.transform.rotation = wheelTransform.rotation;
        var wheelCollider = (WheelCollider)parent.AddComponent(typeof(WheelCollider));
        wheelCollider.suspensionDistance = suspensionRange;
        // suspensionSpring is a struct, so it is copied, edited and written back.
        var spring = wheelCollider.suspensionSpring;
        if (isFrontWheel)
        {
            spring.spring = suspensionSpringFront;
        }
        else
        {
            spring.spring = suspensionSpringRear;
        }
        spring.damper = suspensionDamper;
        wheelCollider.suspensionSpring = spring;

        var wheel = new Wheel();
        wheel.collider = wheelCollider;
        wheelCollider.sidewaysFriction = wfc;
        wheel.wheelGraphic = wheelTransform;
        // GetComponentsInChildren puts the wheel itself at index 0, so index 1 is its first child,
        // and the wheel must have at least one child.
        wheel.tireGraphic = wheelTransform.GetComponentsInChildren<Transform>()[1];
        // Radius is half the tire renderer's height; for example, a 0.8 tall tire gives 0.4.
        wheelRadius = wheel.tireGraphic.GetComponentInChildren<Renderer>().bounds.size.y / 2;
        wheel.collider.radius = wheelRadius;
        if (isFrontWheel)
        {
            // Front wheels only steer and rear wheels only drive. The steer column parent lets
            // UpdateWheelGraphics yaw the parent while the tire spins on its own x axis.
            wheel.steerWheel = true;
            parent = new GameObject(wheelTransform.name + " Steer Column");
            parent.transform.position = wheelTransform.position;
            parent.transform.rotation = wheelTransform.rotation;
            parent.transform.parent = transform;
            wheelTransform.parent = parent.transform;
        }
        else
        {
            wheel.driveWheel = true;
        }

        return wheel;
    }

    private Track SetupTrack(Transform trackTransform, int position)          
    {
        var track = new Track();
        track.collider = trackTransform.collider;
        track.position = position;
        if (position == 0)
            track.trackMaterial = fullTrackRenderer.materials[fullTrackMarerialIndex];
        track.trackGraphic = trackTransform;
        // A ray counts as grounded if it hits within half the collider's height plus 0.5.
        track.groundedDistance = (track.collider.bounds.extents.y + 0.5f);
        track.raycastMask = 1 << LayerMask.NameToLayer("Ground");

        return track;
    }

    private void CalculateState()
    {
        // canMove and canSteer are reset every step. Only a grounded drive wheel, a grounded
        // steer wheel or a track ray hit sets them again.
        canMove = false;
        canSteer = false;
        foreach (Wheel wheel in wheels)
        {
            if (wheel.collider.isGrounded)
            {
                if (wheel.steerWheel)
                {
                    canSteer = true;
                }
                if (wheel.driveWheel)
                {
                    canMove = true;
                }
            }
        }
        foreach (Track track in tracks)
        {
            // The two rays start a quarter of the collider's length ahead of and behind its
            // centre. A hit by either one enables both moving and steering.
            Ray frontRay = new Ray(track.collider.bounds.center + track.trackGraphic.forward * track.collider.bounds.extents.z / 2f, Vector3.down);
            Ray rearRay = new Ray(track.collider.bounds.center - track.trackGraphic.forward * track.collider.bounds.extents.z / 2f, Vector3.down);
            if (Physics.Raycast(frontRay, track.groundedDistance, 
                track.raycastMask.value))
            {
                canMove = true;
                canSteer = true;
            }
            if (Physics.Raycast(rearRay, track.groundedDistance, 
                track.raycastMask.value))
            {
                canMove = true;
                canSteer = true;
            }
            Debug.DrawRay(track.collider.bounds.center + track.trackGraphic.forward * track.collider.bounds.extents.z / 2f, Vector3.down);
            Debug.DrawRay(track.collider.bounds.center - track.trackGraphic.forward * track.collider.bounds.extents.z / 2f, Vector3.down);
        }
    }

    private void ApplyThrottle()
    {
        if (canMove)
        {
            // A value above 1 means overweight, which lowers the speed cap below.
            float weightFactor = Core.weightTotal / weightCapacity;

            float drive = 0f;

            float breaking = 0f;

            // The activation cost is only drawn when there is throttle, because of the
            // short-circuit. When SetEnergy refuses it, drive stays 0.
            if (throttle != 0f && Core.SetEnergy(energyConsumptionActivation * Time.fixedDeltaTime))
            {
                drive = throttle * currentEnginePower * (acceleration * 2);
            }
            if (m_relative_velocity.z != 0f)
            {
                // Braking applies when there is no drive, or when the throttle opposes motion
                // faster than 3. For example, at z 5 with throttle -1 and brakeFactor 1, the brake
                // adds -5.
                if (drive == 0f || (Mathf.Sign(throttle) != Mathf.Sign(m_relative_velocity.z) && (Mathf.Abs(m_relative_velocity.z) > 3f)))
                {
                    breaking = -m_relative_velocity.z * brakeFactor;
                }

                // For example, with topSpeed 20, speedFactor 1, overweightSpeedValue 0.8 and
                // weightFactor 1.2, the cap is 20 × (0.8 - 0.2) = 12.
                if (Mathf.Abs(m_relative_velocity.z) >= 
                    (weightFactor < 1 ? topSpeed * Core.speedFactor : topSpeed * Core.speedFactor * (overweightSpeedValue - (weightFactor - 1f))))
                {

                    // Lerp with a 0.02 step trims drive by only 2% here, rather than stopping it.
                    drive = Mathf.Lerp(drive, 0f, Time.fixedDeltaTime);
                }
                else if (Mathf.Abs(m_relative_velocity.z) <= topSpeed * 0.1f)
                {
                    // Below 10% of topSpeed, drive is boosted by the lerp; with a 0.02 step it
                    // becomes drive × 1.04.
                    drive = Mathf.Lerp(drive, drive * 3, Time.fixedDeltaTime);
                }

            }
            if (drive + breaking != 0f)
            {
                m_rigidbody.AddForce(Core.cached_transform.forward * Time.fixedDeltaTime * (drive + breaking));
            }

        }
    }

    private void CalculateEnginePower()
    {
        // Mathf.Sign(0) is 1, so steering with no throttle drives forward. For example, steer -0.6
        // with throttle 0 sets throttle to 0.6.
        if (autoThrottleOnSteering)
        {
            if (Mathf.Abs(steer) > Mathf.Abs(throttle))
            {
                throttle = Mathf.Abs(steer) * Mathf.Sign(throttle);
            }
        }
        // Power decays at 800 per second when coasting. It builds when the bot is slow or the
        // throttle matches the direction of motion. It drops at 1200 per second when reversing
        // against motion.
        if (throttle == 0f)
        {
            currentEnginePower -= Time.fixedDeltaTime * 800;
        }
        else if (Mathf.Abs(m_relative_velocity.z) < topSpeed * 0.1f || Mathematik.HaveTheSameSign(m_relative_velocity.z, throttle))
        {
            // Because power is clamped to engineForceValue, normPower stays between 0 and 2; a
            // value of 1 means half power.
            float normPower = (currentEnginePower / engineForceValue) * 2f;

            currentEnginePower += Time.fixedDeltaTime * 200 * EvaluateNormPower(normPower);

            if (EvaluateNormPower(normPower) == 0f)
            {
                print("NormaPower = 0");
            }
        }
        else
        {
            currentEnginePower -= Time.fixedDeltaTime * 1200;
        }

        currentEnginePower = Mathf.Clamp(currentEnginePower, 0f, engineForceValue);


    }

    /// <summary>
    /// Piecewise-linear gain rate that is continuous at 1: 10 at 0, 1 at 1 and 0.1 at 2. So power
    /// rises quickly from zero and slowly near the cap.
    /// </summary>
    private float EvaluateNormPower(float normPower)
    {
        if (normPower < 1f)
        {
            return 10f - (normPower * 9f);
        }
        return 1.9f - (normPower * 0.9f);
    }

    private void UpdateDrag()
    {
        // Quadratic drag per local axis opposing velocity; for example, z = 4 with multiplier 1
        // gives -16.
        Vector3 unscaledDrag = new Vector3(-m_relative_velocity.x * Mathf.Abs(m_relative_velocity.x), -m_relative_velocity.y * Mathf.Abs(m_relative_velocity.y), -m_relative_velocity.z * Mathf.Abs(m_relative_velocity.z));
        Vector3 drag = Vector3.Scale(dragMultiplier, unscaledDrag);
        // Below a sideways speed of 5, lateral drag is linear instead; for example, x = 3 gives -6
        // rather than -18.
        if (Mathf.Abs(m_relative_velocity.x) < 5)
        {
            drag.x = -m_relative_velocity.x * dragMultiplier.x;
        }
        // Multiplying by mass makes the drag's effect on speed the same whatever the body's mass.
        m_rigidbody.AddForce(Core.cached_transform.TransformDirection(drag) * m_rigidbody.mass * Time.deltaTime);


    }

    private void UpdateFriction()
    {
        // Grip falls with sideways speed squared: at x = 10 the values are 200 and 100, and both
        // reach 0 at about |x| = 17.3.
        float sqr = m_relative_velocity.x * m_relative_velocity.x;
        wfc.extremumValue = Mathf.Clamp(300f - sqr, 0, 300f);
        wfc.asymptoteValue = Mathf.Clamp(150f - sqr / 2, 0, 150f);
        foreach (Wheel wheel in wheels)
        {
            wheel.collider.sidewaysFriction = wfc;
            wheel.collider.forwardFriction = wfc;
        }
    }


    private void ApplySteering()
    {
        if (canSteer)
        {
            // Turn radius is 3 / sin(90° - 20° × steer); steer 0 gives 3 and steer 1 gives about
            // 3.19.
            float angleR = Mathf.Deg2Rad * (90f - (steer * 20f));
            float circularFactor = 3f / (Mathf.Sin(angleR));
            float actualTurn = EvaluateSpeedToTurn(m_rigidbody.velocity.magnitude);
            float velocityFactor;
            if (autoThrottleOnSteering)
            {
                // Forward speed divided by radius gives angular speed. For example, z = 6 gives
                // 1.88, which is clamped to 1.5 when actualTurn is 15.
                velocityFactor = Mathf.Clamp(m_relative_velocity.z / circularFactor, -actualTurn / 10, actualTurn / 10);
            }
            else
            {
                // Without auto throttle, at least 0.65 of topSpeed is assumed, signed by the
                // throttle.
                velocityFactor = Mathf.Clamp(Mathf.Clamp(throttle, 0.65f, 1f) * topSpeed*Mathf.Sign(throttle) / circularFactor, -actualTurn / 10, actualTurn / 10);
            }
            // Rotates the core's transform directly, not through torque. With auto throttle the
            // pivot sits sideways by radius × steer; otherwise it is this object's own position.
            Core.cached_transform.RotateAround(cached_transform.position + (autoThrottleOnSteering ? cached_transform.right * circularFactor * steer : Vector3.zero), cached_transform.up, velocityFactor * Mathf.Rad2Deg * Time.deltaTime * steer);
            if (GameConstants.DebugMode)
            {
                Vector3 sp = cached_transform.position + cached_transform.right * circularFactor * steer;
                Vector3 tp = sp + Vector3.up * 5;
                Debug.DrawLine(sp, tp, Color.red);
            }

            float steerDirection = Mathf.Sign(steer);
            if (steer == 0f)
            {
                if (m_rigidbody.angularVelocity.y < 1)
                {
                    steerDirection = Random.Range(-1f, 1f);
                }
                else
                {
                    steerDirection = m_rigidbody.angularVelocity.y;
                }
            }
        }
    }

    /// <summary>
    /// For example, with topSpeed 20 and the default limits, speed 5 gives factor 0.5 and a limit
    /// of 12.5, speed 0 gives 15, and anything above 10 gives 10.
    /// </summary>
    private float EvaluateSpeedToTurn(float speed)
    {
        if (speed > topSpeed / 2f)
        {
            return minimumTurn;
        }
        float factor = 1 - (speed / (topSpeed / 2f));
        return minimumTurn + factor * (maximumTurn - minimumTurn);
    }

    private void UpdateWheelGraphics()
    {
        foreach (Wheel wheel in wheels)
        {
            if (wheel == null) continue;

            WheelCollider wheelCollider = wheel.collider;

            WheelHit wheelHit = new WheelHit();
            // Grounded wheels take the body's velocity at the contact point. Airborne wheels decay
            // it by 10% per step, and drive wheels also by (1 - throttle), so throttle 0.5 gives a
            // factor of 0.45.
            if (wheelCollider.GetGroundHit(out wheelHit))
            {
                wheel.wheelVelo = m_rigidbody.GetPointVelocity(wheelHit.point);
                wheel.groundSpeed = wheel.wheelGraphic.InverseTransformDirection(wheel.wheelVelo);
            }
            else
            {
                if (wheel.steerWheel)
                {
                    wheel.wheelVelo *= 0.9f;
                }
                else
                {
                    wheel.wheelVelo *= 0.9f * (1f-throttle);
                }
                wheel.groundSpeed = wheel.wheelGraphic.InverseTransformDirection(wheel.wheelVelo);
            }

            if (wheel.steerWheel)
            {
                Vector3 localRot = wheel.wheelGraphic.parent.localEulerAngles;
                // The steer column's yaw is steer × maximumTurn; for example, 0.5 × 15 = 7.5°.
                localRot.y = steer * maximumTurn;
                wheel.wheelGraphic.parent.localEulerAngles = localRot;
                // Spin per step is ground speed over radius in degrees. For example, 4 m/s at
                // radius 0.4 gives 10 rad/s, about 11.5° per 0.02 s step.
                wheel.tireGraphic.Rotate(Vector3.right * (wheel.groundSpeed.z / wheelRadius) * Time.fixedDeltaTime * Mathf.Rad2Deg);
            }
            else if (wheel.driveWheel)
            {
                wheel.tireGraphic.Rotate(Vector3.right * (wheel.groundSpeed.z / wheelRadius) * Time.fixedDeltaTime * Mathf.Rad2Deg);

            }


        }

        foreach (Track track in tracks)
        {
            if (track == null) continue;
            if (track.position == 0)
            {
                // Adding steer keeps the texture scrolling when turning in place. For example, z =
                // 5 scrolls x by 5 × 0.2 × 0.02 = 0.02 per step.
                Vector2 scrollOffset = new Vector2((m_relative_velocity.z + steer) * trackScrollingSpeed.x, (m_relative_velocity.z + steer) * trackScrollingSpeed.y) * Time.fixedDeltaTime;
                track.trackMaterial.mainTextureOffset += scrollOffset;


            }
        }
    }

    private float CalculateThrottlePitch()
    {
        // Pitch follows forward speed as a fraction of topSpeed, held between minThrottlePitch and
        // maxThrottlePitch.
        return Mathf.Clamp(Mathf.Abs(m_relative_velocity.z) / topSpeed, minThrottlePitch, maxThrottlePitch);
    }
    private float CalculateThrottleVolume()
    {
        // Volume reaches full at 40% of topSpeed; for example, topSpeed 20 is full volume from |z|
        // = 8.
        return Mathf.Clamp(Mathf.Abs(m_relative_velocity.z) / (topSpeed * 0.4f), 0f, 1f);
    }

    /// <summary>
    /// Per-wheel runtime state; wheelVelo carries over between steps so airborne wheels can decay
    /// it.
    /// </summary>
    class Wheel
    {
        public WheelCollider collider;
        public Transform wheelGraphic;
        public Transform tireGraphic;
        public bool driveWheel, steerWheel;
        public Vector3 wheelVelo = Vector3.zero;
        public Vector3 groundSpeed = Vector3.zero;
    }

    /// <summary>
    /// Per-track runtime state; position 0 marks the full track that owns a scrolled material.
    /// </summary>
    class Track
    {
        public Collider collider;
        public Transform trackGraphic;
        public Material trackMaterial;
        public int position;
        public float groundedDistance;
        public LayerMask raycastMask;
        public Vector3 wheelVelo = Vector3.zero;
        public Vector3 groundSpeed = Vector3.zero;
    }


}
