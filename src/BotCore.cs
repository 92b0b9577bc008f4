using System.Collections.Generic;
using UnityEngine;

/* BotCore Class
 * This class represents a Battlebot core, this component must have the identifier that de-serialize the battlebot
 * holds all battlebot pieces and is responsible for managing each piece event, including: activation, deactivation, destroyal
 **/
public class BotCore : BotComponent
{
    /// <summary>
    /// Raised with no arguments; subscribers learn only that a collision began or ended.
    /// </summary>
    public delegate void OnCollisionEvent();
    public event OnCollisionEvent onCollisionEnter;
    public event OnCollisionEvent onCollisionExit;

    /// <summary>
    /// Spawn effect for the core destroyed
    /// </summary>
    public FXCreator destroyedFX;
    /// <summary>
    /// sound fx for destroyal
    /// </summary>
    public AudioClip destroyedSound;
    /// <summary>
    /// Renderers for color change
    /// </summary>
    public Renderer[] coreRenderers;
    /// <summary>
    /// The center of mass <see cref="SetupCenterOfMass"/>, SetupCenterOfMass
    /// </summary>
    public Transform centerOfMass;
    /// <summary>
    /// Then main movement system of this battlebot <see cref="SetMovementSystem"/>, SetMovementSystem
    /// </summary>
    public BotMovementSystem movementSystem;
    /// <summary>
    /// The main battery of the battlebot
    /// </summary>
    public BotBattery battery;
    /// <summary>
    /// The main Energy generator for the battlebot
    /// </summary>
    public BotEnergyGenerator generator;
    /// <summary>
    /// the speed factor of the battlebot affecting the movement system
    /// </summary>
    public float speedFactor = 1f;

    /// <summary>
    /// Running sum: each Set method adds the new part's weight and the replace/destroy paths
    /// subtract the old one. Awake adds the core's own weight.
    /// </summary>
    public float weightTotal = 0f;

    /// <summary>
    /// Slots set to true are open without checking unlocks; see CheckSlotAvailable.
    /// </summary>
    public bool[] availableSlots = new bool[GameConstants.BotSlotCount];

    private float energyCurrent;

    /// <summary>
    /// The setter also refreshes the energy bar as a fraction of battery capacity, so a battery
    /// must be set before this is assigned while energyBar exists.
    /// </summary>
    public float EnergyCurrent
    {
        get { return energyCurrent; }
        set
        {
            energyCurrent = value;
            if (energyBar != null)
                energyBar.value = energyCurrent / battery.capacity;
        }
    }
    public List<Transform> frontMovementSockets; //<see cref="SetMovementSystem"/>, SetMovementSystem
    public List<Transform> rearMovementSockets;
    public Transform frontMovementSingleSocket;
    public Transform rearMovementSingleSocket;
    public Transform centerMovementSocket;

    public List<Transform> activePieceSlots = new List<Transform>(); //<see cref="SetActivePieceSlot"/>, SetActivePieceSlot
    public List<Transform> passivePieceSlots = new List<Transform>();

    public List<BotSlotPiece> pieces = new List<BotSlotPiece>();
    public List<BotSlotPiece> piecesPassive = new List<BotSlotPiece>();

    private bool isFunctional = false;

    private Vector3 spawn_position;
    private Quaternion spawn_rotation;

    private bool isMultiplayer = false;
    public Vector3 desiredPosition;
    public Quaternion desiredQuaternion;
    /// <summary>
    /// Gates energy use, piece activation, tilt correction and network smoothing. ActivateBattlebot
    /// sets it and DestroyedEvent clears it.
    /// </summary>
    public bool IsFuntional
    {
        get { return isFunctional; }
        set { isFunctional = value; }
    }

    /// <summary>
    /// Do not Remove or Call this method,
    /// subscribes the core to its own Destroyed event.
    /// </summary>
    public override void OnEnable()
    {
        base.OnEnable();
        Destroyed += DestroyedEvent;
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // Unsubscribing keeps a re-enabled core from handling its own destruction twice.
        Destroyed -= DestroyedEvent;
    }

    void Awake()
    {
        weightTotal += weight;

        // This must run before any Set call, because each Set call checks isMultiplayer to decide
        // whether to send an RPC.
        if (GameSettings.instance.isMultiplayer)
        {
            SetMultiplayer();
        }
    }
    /// <summary>
    /// Do not remove or Call this method;
    /// Setup the Core for all components <see cref="BotComponent.SetCore()"/>
    /// </summary>
    public override void Start()
    {
        base.Start();
        //get all components within this battlebot
        BotComponent[] components = GetComponentsInChildren<BotComponent>();
        foreach (BotComponent component in components)
        {
            //do not setup core for self pieces
            if (component != botComponent)
                component.SetCore(this);
        }

        if (centerOfMass)
        {
            SetupCenterOfMass();
        }
        // Captured after setup. Respawn returns the bot to this pose.
        spawn_position = cached_transform.position;
        spawn_rotation = cached_transform.rotation;
    }

    /// <summary>
    /// Call this method to Set the Battlebot Alive and start the battle
    /// </summary>
    public void ActivateBattlebot()
    {
        isFunctional = true;
    }

    /// <summary>
    /// Sets a new battery in the core, the Battery is the power supply of the battlebot,
    /// consider the ammounts of energy all the pieces of your battlebot spend per second 
    /// and compare it with how long this battle will last, investing wisely in a good battery
    /// is the key to a battle that ends fast or a battle that ends slowly
    /// </summary>
    /// <param name="battery">The desired battery for the battlebot</param>
    public void SetBattery(BotBattery battery)
    {
        // Removing the old weight first keeps weightTotal right when a battery is swapped. Energy
        // then refills to the new capacity.
        if (this.battery != null)
            weightTotal -= this.battery.weight;

        this.battery = battery;
        EnergyCurrent = battery.capacity;

        weightTotal += battery.weight;
        // Only the owner broadcasts. Receivers apply the change through SyncBattery, which sends
        // nothing, so the message does not bounce back.
        if (isMultiplayer)
        {
            if (networkView.isMine)
            {
                networkView.RPC("SyncBattery", RPCMode.Others, battery.name);
            }
        }
    }

    [RPC]
    void SyncBattery(string batteryName)
    {
        // Peers reload the part by name. A name with no matching asset or component is ignored and
        // the current battery stays.
        GameObject batteryObject = Resources.Load(GameConstants.PATH_BATTERIES + batteryName) as GameObject;
        if (batteryObject == null)
            return;
        BotBattery battery = batteryObject.GetComponent<BotBattery>();
        if (battery == null)
            return;
        if (this.battery != null)
            weightTotal -= this.battery.weight;

        this.battery = battery;
        EnergyCurrent = battery.capacity;

        weightTotal += battery.weight;
    }

    /// <summary>
    /// Sets a new Energy generator for the battlebot, the Generator s the main energy generator
    /// of the battlebot, consider the ammounts of energy all the pieces of your battlebot 
    /// spend per second and compare it with this generator amount , investing wisely in a good Generator
    /// is the key to a battle that ends fast or a battle that ends slowly
    /// </summary>
    /// <param name="generator">The desired generator for the battlebot</param>
    public void SetGenerator(BotEnergyGenerator generator)
    {
        // Same weight bookkeeping as SetBattery. Energy is left unchanged.
        if (this.generator != null)
            weightTotal -= this.generator.weight;

        this.generator = generator;
        weightTotal += generator.weight;

        if (isMultiplayer)
        {
            if (networkView.isMine)
            {
                networkView.RPC("SyncGenerator", RPCMode.Others, generator.name);
            }
        }
    }

    [RPC]
    void SyncGenerator(string generatorName)
    {
        // A name that matches no asset or component leaves the current generator in place.
        GameObject generatorObject = Resources.Load(GameConstants.PATH_GENERATORS + generatorName) as GameObject;
        if (generatorObject == null)
            return;
        BotEnergyGenerator generator = generatorObject.GetComponent<BotEnergyGenerator>();
        if (generator == null)
            return;
        if (this.generator != null)
            weightTotal -= this.generator.weight;

        this.generator = generator;
        weightTotal += generator.weight;
    }
    /// <summary>
    /// Sets the main Movement system of the battlebot, the movement system is the engine and wheels
    /// of the battlebot, one should be sure that the total ammount of energy spend by this battlebot
    /// its about to be balanced and good for fights, be sure it will not spend all the battery too 
    /// fast or its going to be a long and boring battle, be aware of weight, investing on a good 
    /// movement system may be decisive for the battle
    /// </summary>
    /// <param name="movementSystem">The desired Movement system for this battlebot</param>
    public void SetMovementSystem(BotMovementSystem movementSystem)
    {
        //create a clone of the prefab
        this.movementSystem = (BotMovementSystem)Instantiate(movementSystem, centerMovementSocket.position, transform.rotation);
        //activate it
        this.movementSystem.gameObject.SetActive(true);
        //remove cloner tag
        this.movementSystem.name = this.movementSystem.name.Replace("(Clone)", string.Empty);
        //set parent for the clone
        this.movementSystem.transform.parent = transform;

        // Sockets beyond the core's own list are destroyed before Initialize runs. For example, 4
        // front sockets on a core with 2 positions loses elements 2 and 3.
        for (int i = 0; i < this.movementSystem.frontSockets.Length; i++)
        {
            if (i >= frontMovementSockets.Count)
            {
                DestroyImmediate(this.movementSystem.frontSockets[i].gameObject, false);
            }
            else
            {
                this.movementSystem.frontSockets[i].position = frontMovementSockets[i].position;
            }
        }

        for (int i = 0; i < this.movementSystem.rearSockets.Length; i++)
        {
            if (i >= rearMovementSockets.Count)
            {
                DestroyImmediate(this.movementSystem.rearSockets[i].gameObject, false);
            }
            else
            {
                this.movementSystem.rearSockets[i].position = rearMovementSockets[i].position;
            }
        }

        // The center socket takes both position and scale from the core's socket.
        if (this.movementSystem.centerSocket)
        {
            this.movementSystem.centerSocket.position = centerMovementSocket.position;
            this.movementSystem.centerSocket.localScale = centerMovementSocket.localScale;
        }

        // The body and the core are handed over before Initialize.
        this.movementSystem.SetRigidbody(rigidbody);
        this.movementSystem.SetCore(this);
        this.movementSystem.Initialize();

        weightTotal += this.movementSystem.weight;

        if (isMultiplayer)
        {
            if (networkView.isMine)
            {
                // Sends the prefab's name, not the clone's, so peers can load it from
                // PATH_MOVEMENT_SYSTEM.
                networkView.RPC("SetMovementSystemByName", RPCMode.Others, movementSystem.name);
            }
        }
    }

    [RPC]
    public void SetMovementSystemByName(string movementSystemName)
    {
        GameObject movementObject = Resources.Load(GameConstants.PATH_MOVEMENT_SYSTEM + movementSystemName) as GameObject;
        if (movementObject == null)
            return;
        BotMovementSystem movementSystem = movementObject.GetComponent<BotMovementSystem>();
        if (movementSystem == null)
            return;
        SetMovementSystem(movementSystem);
    }

    /// <summary>
    /// Use this method to destroy the current movement system of this Core, sockets will remain as they are
    /// </summary>
    public void DestroyMovementSystem()
    {
        if (movementSystem != null)
        {
            weightTotal -= movementSystem.weight;
            Destroy(movementSystem.gameObject);
        }
    }
    /// <summary>
    /// Sets an active Slot Piece in one of the battlebot slots
    /// remember weight, energy and total performance
    /// of the battlebot, the Active pieces are weapons, shields, actuators, and others,ever glad
    /// for the Active slots because they consume energy, so must be used carefully.
    /// </summary>
    /// <param name="index">The desired active slot,</param>
    /// <param name="piece"> The active piece you want to mount in the battlebot</param>
    public void SetActiveSlotPiece(int index, BotSlotPiece piece)
    {
        // pieces must already be filled (for example with nulls) up to the slot count, because the
        // clone is written by index, not appended. Indexes out of range are ignored and not sent.
        if (index >= 0 && index < activePieceSlots.Count && index < pieces.Count)
        {
            // A piece already in the slot is overwritten without being destroyed or having its
            // weight subtracted. Call DestroyActiveSlotPiece first.
            BotSlotPiece pieceClone = (BotSlotPiece)Instantiate(piece, activePieceSlots[index].position, activePieceSlots[index].rotation);
            pieceClone.name = pieceClone.name.Replace("(Clone)", string.Empty);
            pieceClone.transform.parent = activePieceSlots[index];
            // The prefab must carry a Joint. Linking it to the core's body holds the piece on
            // until the joint breaks.
            Joint pieceJoint = pieceClone.GetComponent<Joint>();
            pieceJoint.connectedBody = rigidbody;
            Rigidbody[] bodies = pieceClone.GetComponentsInChildren<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                // Constraints carried over from the prefab are cleared so the piece's bodies can
                // move.
                body.constraints = RigidbodyConstraints.None;
            }
            pieces[index] = pieceClone;
            pieceClone.SetCore(this);
            weightTotal += pieceClone.weight;
            // Tells every child script its slot index. Scripts without a SetSlot method are
            // skipped.
            pieceClone.BroadcastMessage("SetSlot", index, SendMessageOptions.DontRequireReceiver);

            if (isMultiplayer)
            {
                if (networkView.isMine)
                {
                    networkView.RPC("SetActiveSlotPieceByName", RPCMode.Others, index, piece.name);
                }
            }
        }
    }

    [RPC]
    public void SetActiveSlotPieceByName(int index, string pieceName)
    {
        GameObject pieceObject = Resources.Load(GameConstants.PATH_ACTIVE_PIECES + pieceName) as GameObject;
        if (pieceObject == null)
            return;
        BotSlotPiece slotPiece = pieceObject.GetComponent<BotSlotPiece>();
        if (slotPiece == null)
            return;
        SetActiveSlotPiece(index, slotPiece);
    }

    /// <summary>
    /// Use this method to efficiently destroy an active slot of the battlebot by index <see cref="SetActiveSlotPiece"/>
    /// </summary>
    /// <param name="index">the index of the active slot piece</param>
    public void DestroyActiveSlotPiece(int index)
    {
        // index must lie within pieces. The slot entry keeps referring to the destroyed object.
        if (pieces[index] != null)
        {
            weightTotal -= pieces[index].weight;
            Destroy(pieces[index].gameObject);
        }
    }

    /// <summary>
    /// Only active pieces are destroyed. Passive pieces and their weight stay.
    /// </summary>
    public void DestroyAllPieces()
    {
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] != null)
            {
                weightTotal -= pieces[i].weight;
                Destroy(pieces[i].gameObject);
            }
        }
    }


    [RPC]
    public void SetPassiveSlotPiece(int index, BotSlotPiece piece)
    {
        // Same index rules as SetActiveSlotPiece. Passive clones get no core, no slot index and no
        // constraint reset.
        if (index >= 0 && index < passivePieceSlots.Count && index < piecesPassive.Count)
        {
            BotSlotPiece pieceClone = (BotSlotPiece)Instantiate(piece);
            pieceClone.name = pieceClone.name.Replace("(Clone)", string.Empty);
            pieceClone.transform.parent = passivePieceSlots[index];
            pieceClone.transform.position = passivePieceSlots[index].position;
            pieceClone.transform.rotation = passivePieceSlots[index].rotation;
            Joint pieceJoint = pieceClone.GetComponent<Joint>();
            pieceJoint.connectedBody = rigidbody;
            piecesPassive[index] = pieceClone;
            weightTotal += pieceClone.weight;

            if (isMultiplayer)
            {
                if (networkView.isMine)
                {
                    networkView.RPC("SetPassiveSlotPieceByName", RPCMode.Others, index, piece.name);
                }
            }
        }
    }

    [RPC]
    public void SetPassiveSlotPieceByName(int index, string pieceName)
    {
        GameObject pieceObject = Resources.Load(GameConstants.PATH_PASSIVE_PIECES + pieceName) as GameObject;
        if (pieceObject == null)
            return;
        BotSlotPiece slotPiece = pieceObject.GetComponent<BotSlotPiece>();
        if (slotPiece == null)
            return;
        SetPassiveSlotPiece(index, slotPiece);
    }
    /// <summary>
    /// this method set the center of mass of the robot, optimize the battlebot balance.
    /// </summary>
    private void SetupCenterOfMass()
    {
        if (centerOfMass != null)
        {
            // Rigidbody.centerOfMass is in the body's local space, so this matches only when
            // centerOfMass is a direct child of the core.
            rigidbody.centerOfMass = centerOfMass.localPosition;
        }
    }

    public override void Update()
    {
        base.Update();
        if (generator != null)
        {
            // Energy per second times frame time. For example, a factor of 10 at 0.02 s adds 0.2,
            // capped at capacity by SetEnergy.
            SetEnergy(generator.generationFactor * Time.deltaTime);
        }

        // Remote copies ease toward the last received pose. lag * 10 closes about 17% of the gap
        // per frame at 60 fps.
        if (isMultiplayer && isFunctional)
        {
            float lag = Time.deltaTime;

            // Zero position and identity rotation mean "nothing received yet", so an exact origin
            // or unrotated pose is never targeted.
            if (desiredPosition != Vector3.zero)
            {
                cached_transform.position = Vector3.Lerp(cached_transform.position, desiredPosition, lag * 10);
            }

            if (desiredQuaternion != Quaternion.identity)
            {
                cached_transform.rotation = Quaternion.Lerp(cached_transform.rotation, desiredQuaternion, lag * 10);
            }
        }
    }

    /// <summary>
    /// Tilt limiter: when pitch (x) or roll (z) passes 25°, the bot is turned back at 160°/s.
    /// eulerAngles reports 0–360, so 330 means -30 and is turned in the positive direction.
    /// </summary>
    public void LateUpdate()
    {
        if (IsFuntional)
        {
            Vector3 v = cached_transform.eulerAngles;

            if (v.x > 25 && v.x <= 180)
                cached_transform.Rotate(-160 * Time.deltaTime, 0, 0);

            if (v.x < -25 || (v.x > 180 && v.x < 360 - 25))
                cached_transform.Rotate(160 * Time.deltaTime, 0, 0);

            if (v.z > 25 && v.z <= 180)
                cached_transform.Rotate(0, 0, -160 * Time.deltaTime);

            if (v.z < -25 || (v.z > 180 && v.z < 360 - 25))
                cached_transform.Rotate(0, 0, 160 * Time.deltaTime);
        }
    }
    /// <summary>
    /// Activate one of the core slot pieces, a slot piece most be {IsActive} = true, and other flags true 
    /// to be activated. the energy determinates the total energy spended by ativating those pieces
    /// </summary>
    /// <param name="slot">the slot to be activated</param>
    public void ActivatePiece(int slot)
    {
        // Ignored before ActivateBattlebot and after destruction.
        if (!IsFuntional)
            return;

        if (slot >= 0 && pieces.Count > slot)
        {
            if (pieces[slot] != null)
            {
                if (isMultiplayer)
                {
                    if (networkView.isMine)
                    {
                        // Only activable pieces are mirrored. Peers call OnActivatePiece directly
                        // rather than OnInputActivate.
                        if (pieces[slot].isActivable)
                        {
                            networkView.RPC("SyncActivatePiece", RPCMode.Others, slot);
                        }
                    }
                }
                pieces[slot].OnInputActivate();
            }
        }
    }

    [RPC]
    void SyncActivatePiece(int slot)
    {
        print("SyncActivation " + slot + this.name);
        if (slot < 0 || slot >= pieces.Count || pieces[slot] == null)
            return;
        // Runs even when this copy's IsFuntional is false.
        pieces[slot].OnActivatePiece();
    }
    /// <summary>
    /// Deactivte a previously activated slot, the same rule, {isActive} =true
    /// </summary>
    /// <param name="slot">the active slot desired</param>
    [RPC]
    public void DeactivatePiece(int slot)
    {
        // This is both the local call and the RPC target. Only the owner resends, so peers do not
        // forward it again.
        if (slot >= 0 && pieces.Count > slot)
        {
            if (pieces[slot] != null)
            {
                if (isMultiplayer)
                {
                    if (networkView.isMine)
                    {
                        networkView.RPC("DeactivatePiece", RPCMode.Others, slot);
                    }
                }
                if (pieces[slot].isActive)
                {
                    pieces[slot].OnDeactivatePiece();
                }
            }
        }
    }

    /// <summary>
    /// This method is called by the clones on destroy, called automaticaly
    /// </summary>
    /// <param name="piece"></param>
    public void OnBreakPiece(BotSlotPiece piece)
    {
        // Every slot holding this piece is cleared. Peers receive the index of the last match.
        int index = 0;
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] == piece)
            {
                index = i;
                pieces[i] = null;
            }
        }

        // The bot counts as dead once no active piece remains. Passive pieces are not checked.
        bool isDead = true;

        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] != null)
            {
                isDead = false;
                break;
            }
        }

        if (isMultiplayer)
        {
            if (networkView.isMine)
            {
                networkView.RPC("BreakPiece", RPCMode.Others, index);
            }
        }

        if (isDead)
        {
            // DestroyedEvent's guard makes this a no-op if the bot is already destroyed.
            DestroyedEvent();
        }
    }

    [RPC]
    public void BreakPiece(int slot)
    {
        // Bounds and null checks keep a late or stale RPC from throwing.
        if (slot >= 0 && slot < pieces.Count && pieces[slot] != null)
        {
            pieces[slot].OnBreakPiece();
        }
    }
    /// <summary>
    /// Sets energy for all components of the battlebot, first the peaces are activated, then the ammount of energy
    /// needed should be substracted from the total battery and the current battery substracted.
    /// receives as parameter the ammount of energy.
    /// </summary>
    /// <param name="energy">the energy per second to be substracted from the battery</param>
    /// <returns>true if the battery has energy, false if the battery is discharged</returns>
    public bool SetEnergy(float energy)
    {
        // A drain that would go below zero is refused whole: with 3 left, -5 returns false and
        // leaves 3. Gains are clamped: 98 + 5 with capacity 100 gives 100.
        if (!IsFuntional)
            return false;

        if (battery)
        {
            if (energyCurrent + energy < 0)
                return false;
            else
            {
                EnergyCurrent += energy;
                EnergyCurrent = Mathf.Clamp(EnergyCurrent, 0, battery.capacity);
                return true;
            }
        }
        // Without a battery, energy can be neither spent nor stored.
        return false;
    }
    /// <summary>
    /// Applies an ammount of health to this battlebot
    /// </summary>
    /// <param name="botComponent"></param>
    public void ReceiveComponent(BotComponent botComponent)
    {
        // Max and current health are raised here, then SetHealth is called with the same amount.
        // SetHealth only takes effect on the owner or in single player.
        health += botComponent.health;
        healthCurrent += botComponent.health;
        SetHealth(botComponent.health, true, false);
    }

    void OnCollisionEnter(Collision other)
    {
        if (onCollisionEnter != null)
        {
            onCollisionEnter();
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (onCollisionExit != null)
        {
            onCollisionExit();
        }
    }
    /// <summary>
    /// This event is called when the battlebot health wears out and all pieces are destroyed
    /// </summary>
    [RPC]
    public void DestroyedEvent()
    {
        if (!isFunctional)
            return;
        // Cleared first: breaking the last piece below calls this again through OnBreakPiece.
        isFunctional = false;

        // The owner tells peers first. Peers run the same path but do not resend, because they are
        // not the owner.
        if (isMultiplayer && networkView.isMine)
        {
            networkView.RPC("DestroyedEvent", RPCMode.Others);
        }
        //break all attached parts
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] != null)
            {
                pieces[i].OnBreakPiece();
            }
        }
        //show destroyed effect
        if (destroyedFX != null)
        {
            destroyedFX.SpawnEffect(cached_transform.position);
        }
        //play the destroyed sound clip
        if (destroyedSound)
        {
            AudioManager.instance.PlaySound(gameObject, cached_transform.position, destroyedSound, 0, false, false);
        }
        // Reported once per destruction, because the guard above returns on repeat calls.
        BattleSceneManager.instance.OnBotDestroyed(this);
    }

    /// <summary>
    /// Restores the pose from Start and zeroes linear velocity. Angular velocity, health and
    /// IsFuntional are left as they are.
    /// </summary>
    public void Respawn()
    {
        cached_transform.position = spawn_position;
        cached_transform.rotation = spawn_rotation;
        rigidbody.velocity = Vector3.zero;
    }
    /// <summary>
    /// Check if the slot is available for assign when using player keys to setup the battlebot
    /// </summary>
    /// <param name="slot">the slot index to check the availability</param>
    /// <returns></returns>
    public bool CheckSlotAvailable(int slot)
    {
        // Default-open slots pass. Otherwise the stored unlock for this core id and slot decides,
        // where nonzero means unlocked.
        if (availableSlots[slot])
        {
            return true;
        }
        else
        {
            return GameKeys.GetCoreAvailableSlot(id, slot) != 0;
        }
    }

    public string[] skinNames;
    public string[] skinIconNames;

    public void SetSkin(Texture2D skin)
    {

        for (int i = 0; i < coreRenderers.Length; i++)
        {
            // .material gives each renderer its own material instance, so the shared material is
            // not changed.
            coreRenderers[i].material.mainTexture = skin;
        }
    }

    public void SetSkin(int index)
    {
        // An index out of range is ignored and not sent.
        if (index >= 0 && index < skinNames.Length)
        {
            Texture2D skin = Resources.Load(GameConstants.PATH_SKINS + skinNames[index]) as Texture2D;
            SetSkin(skin);

            if (isMultiplayer)
            {
                if(networkView.isMine)
                {
                    networkView.RPC("SyncSkin", RPCMode.Others, index);
                }
            }
        }
    }

    [RPC]
    void SyncSkin(int index)
    {
        // SetSkin only sends when it is the owner, so this does not echo back.
        SetSkin(index);
    }

    public bool CheckSkinAvailable(int skin)
    {
        // Skin 0 is always available. Others need an unlock for this core id.
        if (skin == 0)
            return true;

        return GameKeys.CheckUnlockedSkin(id, skin);
    }

    public void SetPercentualDamage(float damage)
    {
        for (int i = 0; i < pieces.Count; i++)
        {
            if (pieces[i] != null)
                pieces[i].SetPercentualDamage(damage);
        }
    }

    public void SetPercentualHealth(float pHealth)
    {
        // Scales both max and current health with rounding. For example, 0.5 on 75 gives 37.5,
        // which RoundToInt makes 38.
        health = Mathf.RoundToInt(health * pHealth);
        healthCurrent = Mathf.RoundToInt(healthCurrent * pHealth);
    }

    /// <summary>
    /// Writer and reader must handle the same fields in the same order: health, energy, velocity,
    /// position, rotation.
    /// </summary>
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        if (stream.isWriting)
        {
            int health = healthCurrent;
            float energy = EnergyCurrent;
            Vector3 velocity = rigidbody.velocity;
            Vector3 position = cached_transform.position;
            Quaternion rotation = cached_transform.rotation;

            stream.Serialize(ref health);
            stream.Serialize(ref energy);
            stream.Serialize(ref velocity);
            stream.Serialize(ref position);
            stream.Serialize(ref rotation);
        }
        else
        {
            int health = 0;
            float energy = 0;
            Vector3 velocity = Vector3.zero;

            // Defaults come from the current pose.
            Vector3 position = cached_transform.position;
            Quaternion rotation = cached_transform.rotation;

            stream.Serialize(ref health);
            stream.Serialize(ref energy);
            stream.Serialize(ref velocity);
            stream.Serialize(ref position);
            stream.Serialize(ref rotation);

            healthCurrent = health;
            // The field is set directly here. Assigning through the property below also updates
            // the energy bar.
            energyCurrent = energy;

            // Velocity takes effect at once. Position and rotation are only targets that Update
            // eases toward.
            rigidbody.velocity = velocity;

            desiredPosition = position;
            desiredQuaternion = rotation;

            if (healthBar)
                healthBar.value = GetPercentualHealth();

            EnergyCurrent = energy;
        }
    }

    public override void SetHealth(int healthValue, bool ignoreArmor, bool affectCore)
    {
        // Only single-player bots and the owner change health. Peers receive health through
        // serialization.
        if ( isMultiplayer == false)
        {
            base.SetHealth(healthValue, ignoreArmor, affectCore);
        }
        else if (networkView.isMine)
        {
            base.SetHealth(healthValue, ignoreArmor, affectCore);
        }
    }

    public void SetMultiplayer()
    {
        isMultiplayer = true;
    }

    [RPC]
    public void SetBotName(string Name)
    {
        gameObject.name = Name;
        // Only the owner resends, so peers that receive the name do not forward it.
        if (isMultiplayer)
        {
            if (networkView.isMine)
            {
                networkView.RPC("SetBotName", RPCMode.Others, Name);
            }
        }
    }
}
