/*
 * Drives a bot's throttle and steering toward a destination chosen by a small state machine:
 * chasing a target, fleeing to the strategic bound farthest from it, a brief maneuvering detour,
 * or idling in place. SetControlledCore and then SetTargetCore must be called first; the latter
 * switches to chasing and starts two self-restarting coroutines that every 0.2 s recompute the
 * route and switch between chasing and fleeing by battery level. Each frame Update converts the
 * point from FindMovementDirection into the bot's local space, then either hands off to Maneuver
 * or sets throttle and steer, with environment raycasts overriding steer. Maneuver restores the
 * previous state by Invoke after half a second.
 */
using UnityEngine;
using System.Collections;

public class AIBehaviour : MonoBehaviour {

    public enum BotState
    {
        idle,
        chasing,
        fleeing,
        maneuvering
    }

    public BotCore ControlledCore;
    public BotCore targetCore;

    public Vector3 destinyPosition = Vector3.zero;
    public Vector3 destinyPositionOffset = Vector3.zero;
    /// <summary>
    /// Destination actually driven to: the base position plus an offset that FindMovementDirection
    /// adds while chasing and that maneuvering, idling and CheckForEscapeRoute reset to zero.
    /// </summary>
    Vector3 destiny_position { get { return destinyPosition + destinyPositionOffset; } }

    public float throttle, steer;

    public BotState state = BotState.idle;
    /// <summary>
    /// State restored when a maneuver ends; Update only starts Maneuver while chasing, so from
    /// there it holds chasing.
    /// </summary>
    public BotState cached_state;

    Vector3 movementDirection;

    float angleBetweenRaycasts;

    /// <summary>
    /// Bit mask for the Environment layer used by every raycast here; for layer n it is 1 &lt;&lt;
    /// n.
    /// </summary>
    private int layerMaskEnvironment;
    private int layerEnvironment;

    private float environmentCheckInterval = 0.2f;
    private int maxRaycasts = 18;

    private bool debug;

    private readonly float distanceVerificationTolerance = 10f;

    /// <summary>
    /// Must run before SetTargetCore, which reads ControlledCore.pieces; OnDestroy removes these
    /// same handlers.
    /// </summary>
    public void SetControlledCore(BotCore core) {
        ControlledCore = core;
        ControlledCore.OnHealthSet += OnHealthSet;
        ControlledCore.OnCollisionBegin += OnCollisionBegin;
    }

    private void OnDestroy() {
        if (ControlledCore)
        {
            ControlledCore.OnHealthSet -= OnHealthSet;
            ControlledCore.OnCollisionBegin -= OnCollisionBegin;
        }
    }

    public void SetTargetCore(BotCore core)
    {
        targetCore = core;
        state = BotState.chasing;

        // Turns on auto-activation for every piece still present; null slots are left alone.
        for (int i = 0; i < ControlledCore.pieces.Count; i++)
        {
            if (ControlledCore.pieces[i] != null)
                ControlledCore.pieces[i].automatingTrigger.SetAutoActivate(true);
        }

        // Both coroutines restart themselves, so after this call they keep running every
        // environmentCheckInterval seconds.
        StartCoroutine("CheckEnvironment");
        StartCoroutine("CheckEnergy");
    }

	// Use this for initialization
	void Start () {
        // With 18 rays this gives 20 degrees, so the sweep in FindMovementDirection covers a full
        // circle.
        angleBetweenRaycasts = 360 / maxRaycasts;

        layerEnvironment = LayerMask.NameToLayer("Environment");
        layerMaskEnvironment = 1 << layerEnvironment;

        debug = GameConstants.DebugMode;
	}
	
	// Update is called once per frame
	void Update () {

        if (ControlledCore && targetCore)
        {
            movementDirection = FindMovementDirection();

            // FindMovementDirection returns a world-space point, so this gives its offset in the
            // bot's frame: x to the right, z forward.
            Vector3 localTargetDirection = ControlledCore.cached_transform.InverseTransformPoint(movementDirection);

            // Point more to the side than ahead or behind: the bot detours instead of turning.
            // Example: local x = 8, z = -2 gives signs +1 and -1, so the detour point lies 5 units
            // behind and 5 units to the left of the bot.
            if (Mathf.Abs(localTargetDirection.x) > Mathf.Abs(localTargetDirection.z) && state == BotState.chasing)
            {
                Vector3 maneuverOffset = Vector3.zero;
                maneuverOffset += ControlledCore.cached_transform.forward * (5f * Mathf.Sign(localTargetDirection.z));
                maneuverOffset += (Mathf.Sign(localTargetDirection.z) * ControlledCore.cached_transform.right) * (5f * Mathf.Sign(localTargetDirection.x));
                maneuverOffset += ControlledCore.cached_transform.position;

                Maneuver(maneuverOffset);
                // Returning skips the throttle and steer update this frame; Maneuver switches to
                // maneuvering, so this branch cannot fire again until ReturnToCachedState runs.
                return;
            }
            else
            {
                // Point less than 3 units ahead, or behind: reverse, unless chasing with pieces[2]
                // empty, in which case the same detour as above is taken.
                if (localTargetDirection.z < 3f)
                {
                    if (state == BotState.chasing && ControlledCore.pieces[2] == null)
                    {
                        Vector3 maneuverOffset = Vector3.zero;
                        maneuverOffset += ControlledCore.cached_transform.forward * (5f * Mathf.Sign(localTargetDirection.z));
                        maneuverOffset += (Mathf.Sign(localTargetDirection.z) * ControlledCore.cached_transform.right) * (5f * Mathf.Sign(localTargetDirection.x));
                        maneuverOffset += ControlledCore.cached_transform.position;

                        Maneuver(maneuverOffset);
                        return;
                    }

                    throttle = -1f;
                }
                else
                    throttle = 1f;

                // A dead zone of ±2 local units keeps steer at 0 when the point is nearly straight
                // ahead or behind.
                if (localTargetDirection.x > 2f)
                    steer = 1f;
                else if (localTargetDirection.x < -2f)
                    steer = -1f;
                else
                    steer = 0;

                // avoid obstacles
                float distance = 50f;

                // In Unity's left-handed frame a negative angle about up turns the ray 25 degrees
                // to the bot's left, so an obstacle there steers right; the next ray mirrors this,
                // and since it is checked last, steer ends at -1 when both hit.
                Ray rayRight = new Ray(ControlledCore.cached_transform.position, Quaternion.AngleAxis(-25f, Vector3.up) * ControlledCore.cached_transform.forward);
                RaycastHit hit;
                if (Physics.Raycast(rayRight, out hit, distance, layerMaskEnvironment))
                    steer = 1;

                Ray rayLeft = new Ray(ControlledCore.cached_transform.position, Quaternion.AngleAxis(25f, Vector3.up) * ControlledCore.cached_transform.forward);
                if (Physics.Raycast(rayLeft, distance, layerMaskEnvironment))
                    steer = -1;

                ControlledCore.movementSystem.Throttle = throttle;
                ControlledCore.movementSystem.Steer = steer;
            }
        }

        // Draws the current destination as a vertical line every frame, whether or not debug is
        // on.
        Debug.DrawLine(destiny_position, destiny_position + (Vector3.up * 10));
	}

    /// <summary>
    /// Casts 35 units straight along the bot's forward, against the environment layer only.
    /// </summary>
    public bool CheckObstableRightAhead()
    {
        bool blocked = false;

        Ray ray = new Ray(ControlledCore.cached_transform.position, ControlledCore.cached_transform.forward);

        if (Physics.Raycast(ray, 35f, layerMaskEnvironment))
            blocked = true;

        return blocked;
    }

    /// <summary>
    /// Every 0.2 s: below 22% of battery capacity the bot flees; otherwise it returns to chasing
    /// unless already chasing or mid-maneuver. Example: capacity 100 gives a threshold of 22.
    /// </summary>
    public IEnumerator CheckEnergy()
    {
        yield return new WaitForSeconds(environmentCheckInterval);

        if (ControlledCore.EnergyCurrent < ControlledCore.battery.capacity * 0.22f)
        {
            if (state != BotState.fleeing)
                Flee();
        }
        else if (state != BotState.chasing && state != BotState.maneuvering)
            Charge();

        // Starts the next run, so the check repeats for as long as the object stays active.
        StartCoroutine("CheckEnergy");
    }

    public IEnumerator CheckEnvironment()
    {
        yield return new WaitForSeconds(environmentCheckInterval);

        // Same computation Update performs each frame, stored in movementDirection.
        movementDirection = FindMovementDirection();
        StartCoroutine("CheckEnvironment");
    }




    public Vector3 FindMovementDirection()
    {
        // Sets the base destination by state: fleeing picks the bound farthest from the target,
        // maneuvering keeps the point Maneuver set, idle targets the bot's own position.
        switch (state)
        {
            case BotState.chasing:
                destinyPosition = targetCore.cached_transform.position;
                break;
            case BotState.fleeing:
                CheckForEscapeRoute();
                break;
            case BotState.maneuvering:
                destinyPositionOffset = Vector3.zero;
                break;
            case BotState.idle:
                destinyPositionOffset = Vector3.zero;
                destinyPosition = ControlledCore.cached_transform.position;
                break;
            default:
                break;
        }

        // Keeps the base destination at the bot's height so distances and rays stay horizontal.
        destinyPosition.y = ControlledCore.cached_transform.position.y;

        if (state == BotState.chasing)
        {
            // With pieces[0] and pieces[1] both empty and the piece in slot 3 (or else slot 4)
            // holding only PIECE_ID.NONE, the destination shifts 25 units to the bot's right (slot
            // 3) or left (slot 4). Chasing never clears this offset, so it persists until another
            // state or CheckForEscapeRoute resets it.
            if (ControlledCore.pieces[0] == null && ControlledCore.pieces[1] == null)
            {
                if (ControlledCore.pieces[3] != null)
                {
                    bool allSlotsEmpty = true;

                    for (int i = 0; i < ControlledCore.pieces[3].positions.Length; i++)
                    {
                        if (ControlledCore.pieces[3].positions[i] != PIECE_ID.NONE)
                        {
                            allSlotsEmpty = false;
                            break;
                        }
                    }

                    if (allSlotsEmpty)
                        destinyPositionOffset = 25f * ControlledCore.cached_transform.right;
                }
                else if (ControlledCore.pieces[4] != null)
                {
                    bool allSlotsEmpty = true;

                    for (int i = 0; i < ControlledCore.pieces[4].positions.Length; i++)
                    {
                        if (ControlledCore.pieces[4].positions[i] != PIECE_ID.NONE)
                        {
                            allSlotsEmpty = false;
                            break;
                        }
                    }

                    if (allSlotsEmpty)
                        destinyPositionOffset = -25f * ControlledCore.cached_transform.right;
                }
            }

            // A shifted destination outside the arena limits is replaced by the escape point,
            // which also clears the offset.
            if (destinyPositionOffset != Vector3.zero)
            {
                if (!IsPositionInBounds(destiny_position))
                {
                    CheckForEscapeRoute();
                }
            }
        }

        
        // Obstacle avoidance: a ray toward the destination, up to twice its distance, looks for
        // environment in the way; if nothing is hit the destination is returned unchanged.
        float distance = Vector3.Distance(ControlledCore.cached_transform.position, destiny_position);

        Vector3 alternatePosition = destiny_position;

        Ray ray = new Ray(ControlledCore.cached_transform.position, destiny_position - ControlledCore.cached_transform.position);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, distance * 2, layerMaskEnvironment))
        {
            float distanceHit = Vector3.Distance(destiny_position, hit.point);
            float distanceHitFromBot = Vector3.Distance(ControlledCore.cached_transform.position, hit.point);

            // Starts from the blocking hit, then sweeps rays around world forward and keeps the
            // best hit found so far; rays that hit nothing are ignored.
            alternatePosition = hit.point;

            for (int i = 0; i < maxRaycasts; i++)
            {
                Vector3 direction = Quaternion.AngleAxis(angleBetweenRaycasts * i, Vector3.up) * Vector3.forward;

                Ray rayAlternative = new Ray(ControlledCore.cached_transform.position, direction);
                RaycastHit hitAlternative;

                if (Physics.Raycast(rayAlternative, out hitAlternative, 1000f, layerMaskEnvironment))
                {
                    bool valid = false;

                    float distanceAlternativeHit = Vector3.Distance(destiny_position, hitAlternative.point);
                    float distanceAlternativeHitFromBot = Vector3.Distance(ControlledCore.cached_transform.position, hitAlternative.point);

                    // A candidate wins if the blocker was nearer than the destination and the
                    // candidate reaches farther from the bot than the current best, or if it
                    // reaches at least as far as the destination and lands more than
                    // distanceVerificationTolerance closer to it. Example: destination 40 away,
                    // blocker at 15; a hit at 30 is taken, a later hit at 25 is not, and once the
                    // best reaches 40 only the second rule applies.
                    if (distanceHitFromBot < distance && distanceAlternativeHitFromBot > distanceHitFromBot)
                    {
                        if (debug)
                            Debug.DrawLine(ControlledCore.cached_transform.position, hitAlternative.point, Color.magenta);

                        valid = true;
                    }
                    else if (distanceAlternativeHitFromBot >= distance && distanceAlternativeHit < distanceHit - distanceVerificationTolerance)
                    {
                        if (debug)
                            Debug.DrawLine(ControlledCore.cached_transform.position, hitAlternative.point, Color.cyan);

                        valid = true;
                    }
                    else if (debug)
                        Debug.DrawLine(ControlledCore.cached_transform.position, hitAlternative.point, Color.red);


                    // Updating both distances makes each later candidate compete with the current
                    // best, not with the original blocker.
                    if (valid)
                    {
                        alternatePosition = hitAlternative.point;
                        distanceHit = distanceAlternativeHit;
                        distanceHitFromBot = distanceAlternativeHitFromBot;
                    }
                }               
            }

            if (debug)
            {
                Debug.DrawLine(ControlledCore.cached_transform.position, alternatePosition);
            }
        }

        return alternatePosition;
    }

    public void Charge()
    {
        state = BotState.chasing;
    }

    public void Flee()
    {
        state = BotState.fleeing;
    }

    /// <summary>
    /// Picks the strategic bound farthest from the target, keeping the earliest on ties; needs at
    /// least one bound and a target.
    /// </summary>
    public void CheckForEscapeRoute()
    {
        destinyPositionOffset = Vector3.zero;

        destinyPosition = EnvironmentManager.instance.strategicBounds[0].position;
        float distanceToTarget = Vector3.Distance(destinyPosition, targetCore.cached_transform.position);

        for (int i = 1; i < EnvironmentManager.instance.strategicBounds.Length; i++)
        {
            float distanceToTargetCandidate = Vector3.Distance(EnvironmentManager.instance.strategicBounds[i].position, targetCore.cached_transform.position);

            if (distanceToTargetCandidate > distanceToTarget)
            {
                destinyPosition = EnvironmentManager.instance.strategicBounds[i].position;
                distanceToTarget = distanceToTargetCandidate;
            }
        }
    }

    public bool IsPositionInBounds(Vector3 position)
    {
        return EnvironmentManager.instance.IsPositionInLimits(position);
    }

    /// <summary>
    /// Detours toward maneuverPosition for half a second; calls made while already maneuvering are
    /// ignored, so the pending return is not postponed.
    /// </summary>
    public void Maneuver(Vector3 maneuverPosition)
    {
        if (state == BotState.maneuvering)
            return;

        cached_state = state;

        // Drops any return still pending so only the Invoke at the end stays scheduled.
        CancelInvoke("ReturnToCachedState");

        Vector3 destinyPositionLocal = ControlledCore.cached_transform.InverseTransformPoint(destinyPosition);

        // check obstacles and maintain minimum distance between
        Ray ray = new Ray(ControlledCore.cached_transform.position, Mathf.Sign(ControlledCore.cached_transform.InverseTransformPoint(maneuverPosition).z) * ControlledCore.cached_transform.forward);
        RaycastHit hit;
        // A wall within 3 units on the side where the maneuver point lies, ahead or behind,
        // mirrors the point through the bot: 5 back and 5 left becomes 5 ahead and 5 right.
        if (Physics.Raycast(ray, out hit, 3f, layerMaskEnvironment))
        {
            maneuverPosition = ControlledCore.cached_transform.position - (maneuverPosition - ControlledCore.cached_transform.position);
        }
        else if (destinyPositionLocal.z < 0 && ControlledCore.pieces[2] == null)
        {
            destinyPosition = EnvironmentManager.instance.strategicBounds[0].position;
            float distanceToTarget = Vector3.Distance(destinyPosition, targetCore.cached_transform.position);

            for (int i = 1; i < EnvironmentManager.instance.strategicBounds.Length; i++)
            {
                float distanceToTargetCandidate = Vector3.Distance(EnvironmentManager.instance.strategicBounds[i].position, targetCore.cached_transform.position);

                if (distanceToTargetCandidate > distanceToTarget)
                {
                    destinyPosition = EnvironmentManager.instance.strategicBounds[i].position;
                    distanceToTarget = distanceToTargetCandidate;
                }
            }
        }

        // In the maneuvering state FindMovementDirection keeps destinyPosition as set here and
        // clears the offset.
        state = BotState.maneuvering;
        destinyPosition = maneuverPosition;
        movementDirection = FindMovementDirection();

        // After 0.5 s the cached state returns; until then the sideways detour in Update is
        // skipped because it requires chasing.
        Invoke("ReturnToCachedState", 0.5f);
    }

    public void ReturnToCachedState()
    {
        state = cached_state;
    }





    public void OnHealthSet(int healthValue, bool ignoreArmor, bool affectCore)
    {

    }

    /// <summary>
    /// Compares against the Environment layer index stored by Start.
    /// </summary>
    void OnCollisionBegin(Collision collision)
    {
        if (collision.gameObject.layer == layerEnvironment)
        {
        }
    }
}
