// The bot-part prefabs the editor would hold, built in code and registered under the GameConstants.PATH_* folders.
using System.Collections.Generic;
using UnityEngine;

static class Parts
{
	public static readonly string[] Cores = { "CoreBasic", "CoreHeavy" };
	public static readonly string[] MovementSystems = { "Wheels" };
	public static readonly string[] ActivePieces = { "Hammer", "Saw", "Launcher" };
	public static readonly string[] Batteries = { "Battery1", "Battery2" };
	public static readonly string[] Generators = { "Generator1", "Generator2" };
	// Skins 1 and 2 come with core levels, 3 and 4 with 10 and 30 wins (Garage).
	public static readonly string[] SkinIcons = { "skin_standard", "skin_bronze", "skin_silver", "skin_veteran", "skin_champion" };

	public static void Register()
	{
		Reg(GameConstants.PATH_CORE, Player.MakeAsset(() => Core("CoreBasic", 1, 0, 300, 300f, 20f, 1f, new Vector3(6f, 3f, 8f), "CoreHeavy")));
		Reg(GameConstants.PATH_CORE, Player.MakeAsset(() => Core("CoreHeavy", 2, 2500, 450, 450f, 28f, 0.85f, new Vector3(7f, 3.5f, 9f), "")));
		Reg(GameConstants.PATH_MOVEMENT_SYSTEM, Player.MakeAsset(Wheels));
		Reg(GameConstants.PATH_ACTIVE_PIECES, Player.MakeAsset(Hammer));
		Reg(GameConstants.PATH_ACTIVE_PIECES, Player.MakeAsset(Saw));
		GameObject missile = Player.MakeAsset(Missile);
		Reg(GameConstants.PATH_ACTIVE_PIECES, Player.MakeAsset(() => Launcher(missile)));
		Reg(GameConstants.PATH_BATTERIES, Player.MakeAsset(() => Battery("Battery1", 0, 300, 60f, 100f, "Battery2")));
		Reg(GameConstants.PATH_BATTERIES, Player.MakeAsset(() => Battery("Battery2", 1, 900, 80f, 160f, "")));
		Reg(GameConstants.PATH_GENERATORS, Player.MakeAsset(() => Generator("Generator1", 0, 300, 50f, 6f, "Generator2")));
		Reg(GameConstants.PATH_GENERATORS, Player.MakeAsset(() => Generator("Generator2", 1, 900, 70f, 9f, "")));
		foreach (string core in Cores)
			for (int i = 0; i < SkinIcons.Length; i++)
				Player.RegisterResource(GameConstants.PATH_SKINS + core + "_skin" + i, Make.Texture(core + "_skin" + i));
	}

	static void Reg(string folder, GameObject prefab)
	{
		Player.RegisterResource(folder + prefab.name, prefab);
	}

	// A child at a local pose (Make.Go keeps the world pose, so rotation and scale are set here).
	public static Transform Node(string name, Transform parent, Vector3 localPos, Vector3 localEuler = default(Vector3))
	{
		Transform t = Make.Go(name, parent).transform;
		t.localPosition = localPos;
		t.localRotation = Quaternion.Euler(localEuler);
		t.localScale = Vector3.one;
		return t;
	}

	// Blank art: a leaf whose scale is the size of its Renderer's bounds.
	public static Renderer Mesh(string name, Transform parent, Vector3 localPos, Vector3 size)
	{
		Transform t = Node(name, parent, localPos);
		t.localScale = size;
		Renderer r = t.gameObject.AddComponent<Renderer>();
		r.material = new Material();
		r.material.name = name;
		return r;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static Rigidbody Body(GameObject go, float mass)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = mass;
		return body;
	}

	static void Info(BotComponent c, string id, int level, int price, int upgradePrice, float weight, int health, string upgrade)
	{
		c.id = id;
		c.level = level;
		c.price = price;
		c.upgradePrice = upgradePrice;
		c.weight = weight;
		c.health = health;
		c.upgradedPieceName = upgrade;
		c.iconID = "icon_" + c.gameObject.name.ToLower();
		c.descriptionID = "desc_" + c.gameObject.name.ToLower();
	}

	static GameObject Core(string name, int level, int price, int health, float weight, float mass, float speedFactor, Vector3 size, string upgrade)
	{
		GameObject go = Make.Go(name);
		BotCore core = go.AddComponent<BotCore>();
		Info(core, name, level, price, 800, weight, health, upgrade);
		core.speedFactor = speedFactor;
		// The body's mass is what the wheels' drive and the weapons' pushes work against; weight is the garage's figure.
		Rigidbody body = Body(go, mass);
		Box(go, Vector3.zero, size, false);
		go.AddComponent<NetworkView>();
		Transform t = go.transform;
		// Wheel centres stay inside the body's box: the box meets a wall before a wheel can climb it.
		float x = size.x / 2f - 0.5f, y = -size.y / 3f, z = size.z / 2f - 1f;

		core.coreRenderers = new Renderer[] { Mesh("Body", t, Vector3.zero, size) };
		// The heavy core's ballast at its bottom is set by a script of its own, the basic core's centre of mass by the core.
		if (level > 1)
		{
			BotSetCenterOfMass ballast = go.AddComponent<BotSetCenterOfMass>();
			ballast.target = body;
			ballast.centerOfMass = Node("Ballast", t, new Vector3(0f, -size.y / 2f, 0f));
		}
		else core.centerOfMass = Node("CenterOfMass", t, new Vector3(0f, -size.y / 4f, 0f));
		core.frontMovementSockets = new List<Transform> { Node("FrontLeftWheel", t, new Vector3(-x, y, z)), Node("FrontRightWheel", t, new Vector3(x, y, z)) };
		core.rearMovementSockets = new List<Transform> { Node("RearLeftWheel", t, new Vector3(-x, y, -z)), Node("RearRightWheel", t, new Vector3(x, y, -z)) };
		core.frontMovementSingleSocket = Node("FrontWheel", t, new Vector3(0f, y, z));
		core.rearMovementSingleSocket = Node("RearWheel", t, new Vector3(0f, y, -z));
		core.centerMovementSocket = Node("CenterTrack", t, new Vector3(0f, y, 0f));

		// Slots by SlotPositions: Front, Top, Back, Left, Right; each faces outwards.
		core.activePieceSlots = new List<Transform> {
			Node("SlotFront", t, new Vector3(0f, 0f, size.z / 2f)),
			Node("SlotTop", t, new Vector3(0f, size.y / 2f, 0f)),
			Node("SlotBack", t, new Vector3(0f, 0f, -size.z / 2f), new Vector3(0f, 180f, 0f)),
			Node("SlotLeft", t, new Vector3(-size.x / 2f, 0f, 0f), new Vector3(0f, -90f, 0f)),
			Node("SlotRight", t, new Vector3(size.x / 2f, 0f, 0f), new Vector3(0f, 90f, 0f)) };
		core.pieces = new List<BotSlotPiece> { null, null, null, null, null };
		core.availableSlots = new bool[] { true, true, level > 1, false, false };
		core.passivePieceSlots = new List<Transform>();
		core.piecesPassive = new List<BotSlotPiece>();

		core.skinNames = new string[SkinIcons.Length];
		for (int i = 0; i < SkinIcons.Length; i++) core.skinNames[i] = name + "_skin" + i;
		core.skinIconNames = (string[])SkinIcons.Clone();

		core.destroyedFX = Fx("DestroyedFX", t, "Explosion");
		core.destroyedSound = Make.Clip("core_destroyed", 1.5f);

		// The victory dance BattleSceneManager plays on the winner.
		Animation anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip("Victory", 2f);
		return go;
	}

	static FXCreator Fx(string name, Transform parent, string effect)
	{
		FXCreator fx = Node(name, parent, Vector3.zero).gameObject.AddComponent<FXCreator>();
		fx.effectPrefab = Player.MakeAsset(() => Effect(effect));
		fx.lifetime = 1.5f;
		return fx;
	}

	static GameObject Effect(string name)
	{
		GameObject go = Make.Go(name);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	static GameObject Wheels()
	{
		GameObject go = Make.Go("Wheels");
		BotWheelMovementSystem m = go.AddComponent<BotWheelMovementSystem>();
		Info(m, "Wheels", 1, 500, 600, 150f, 100, "");
		m.topSpeed = 20f;
		m.acceleration = 70f;
		m.weightCapacity = 1000f;
		m.energyConsumptionPassive = -0.3f;
		m.energyConsumptionActivation = -2f;
		m.throttleSound = Make.Clip("engine_loop", 2f);
		Transform t = go.transform;
		string[] names = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
		Transform[] sockets = new Transform[4], wheels = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			sockets[i] = Node(names[i] + "Socket", t, new Vector3(i % 2 == 0 ? -3.5f : 3.5f, -1f, i < 2 ? 3f : -3f));
			wheels[i] = Node(names[i] + "Wheel", sockets[i], Vector3.zero);
			// The tire: the wheel's only child; its height is the wheel's diameter.
			Mesh("Tire", wheels[i], Vector3.zero, new Vector3(1f, 2f, 2f));
		}
		m.frontSockets = new Transform[] { sockets[0], sockets[1] };
		m.rearSockets = new Transform[] { sockets[2], sockets[3] };
		m.frontWheels = new Transform[] { wheels[0], wheels[1] };
		m.rearWheels = new Transform[] { wheels[2], wheels[3] };
		return go;
	}

	// The root of an active piece: the part, its body and the joint the core connects.
	static BotSlotPiece Piece(GameObject go, int price, bool unlockable, float weight, params BotSlotPiece.PiecePositioning[] positions)
	{
		BotSlotPiece p = go.AddComponent<BotSlotPiece>();
		Info(p, go.name, 1, price, 600, weight, 120, "");
		p.unlockable = unlockable;
		p.positions = positions;
		p.energyConsumptionPassive = -0.1f;
		Body(go, 2f);
		go.AddComponent<HingeJoint>();
		Box(go, Vector3.zero, new Vector3(2f, 1f, 1f), false);
		return p;
	}

	// The trigger in front of a piece that lets the AI fire it when a foreign body comes near.
	static void AutoTrigger(BotSlotPiece p, float reach)
	{
		GameObject go = Node("AutoTrigger", p.transform, Vector3.zero).gameObject;
		// A body of its own, so a weapon touching this zone hurts nothing (no BotComponent on it).
		Body(go, 0.1f).isKinematic = true;
		Box(go, new Vector3(0f, 0f, reach / 2f), new Vector3(6f, 4f, reach), true).enabled = false;
		TriggerAutoActivatePiece auto = go.AddComponent<TriggerAutoActivatePiece>();
		auto.botPieceToActivate = p;
		p.automatingTrigger = auto;
	}

	static GameObject Hammer()
	{
		GameObject go = Make.Go("Hammer");
		BotSlotPiece p = Piece(go, 400, false, 120f, BotSlotPiece.PiecePositioning.frontal, BotSlotPiece.PiecePositioning.top);
		p.impactDamage = 40;
		p.impactDamageSecondary = 10;
		p.frequency = 1f;
		p.energyConsumptionActivation = -10f;
		p.energyConsumptionWhenActive = -2f;
		p.SoundActivation = Make.Clip("hammer_swing", 0.5f);

		// The arm swings on a sprung hinge (BotSwitchSpringAngle) and its pose follows a rotation tween.
		Transform arm = Node("Arm", go.transform, new Vector3(0f, 0.5f, 0f), new Vector3(-80f, 0f, 0f));
		Body(arm.gameObject, 5f);
		HingeJoint hinge = arm.gameObject.AddComponent<HingeJoint>();
		hinge.connectedBody = go.GetComponent<Rigidbody>();
		JointSpring spring = hinge.spring;
		spring.spring = 5000f;
		spring.damper = 50f;
		hinge.spring = spring;
		BotSwitchSpringAngle swing = arm.gameObject.AddComponent<BotSwitchSpringAngle>();
		swing.target = hinge;
		swing.axis = Vector3.right;
		swing.baseAngle = -80f;
		swing.targetAngle = 10f;
		swing.duration = 0.3f;
		TweenRotation tween = arm.gameObject.AddComponent<TweenRotation>();
		tween.from = new Vector3(-80f, 0f, 0f);
		tween.to = new Vector3(10f, 0f, 0f);
		tween.duration = 0.25f;
		tween.ignoreTimeScale = false;
		tween.enabled = false;
		arm.gameObject.AddComponent<BotTween>().tween = tween;
		Mesh("ArmMesh", arm, new Vector3(0f, 0f, 2f), new Vector3(0.6f, 0.6f, 4f));

		GameObject head = Node("Head", arm, new Vector3(0f, 0f, 4.5f)).gameObject;
		Box(head, Vector3.zero, new Vector3(2.5f, 2f, 2f), true);
		head.AddComponent<BotImpactDamage>().hitFX = Fx("HitFX", head.transform, "Sparks");
		head.AddComponent<TriggerContactSound>().contactSound = Make.Clip("hammer_hit", 0.4f);
		head.GetComponent<TriggerContactSound>().loop = false;
		Mesh("HeadMesh", head.transform, Vector3.zero, new Vector3(2.5f, 2f, 2f));
		// The head draws a trail while the hammer is active.
		TrailRenderer trail = head.AddComponent<TrailRenderer>();
		trail.enabled = false;
		head.AddComponent<ActivateTrail>().activationTrails = new TrailRenderer[] { trail };

		Animation anim = go.AddComponent<Animation>();
		anim.clip = new AnimationClip("HammerSwing", 0.5f);
		p.mainAnimation = anim;
		BotCallAnimation call = go.AddComponent<BotCallAnimation>();
		call.anim = anim;
		call.clipName = "HammerSwing";
		call.sound = Make.Clip("hammer_whoosh", 0.3f);
		AutoTrigger(p, 7f);
		go.AddComponent<ScaleSlotPiece>().scaledSlots = new int[0];
		return go;
	}

	static GameObject Saw()
	{
		GameObject go = Make.Go("Saw");
		BotSlotPiece p = Piece(go, 900, false, 100f, BotSlotPiece.PiecePositioning.frontal, BotSlotPiece.PiecePositioning.lateral);
		p.continuousDamage = 6;
		p.continuousDamageInterval = 0.25f;
		p.impulseForce = 4000f;
		p.frequency = 0.5f;
		p.energyConsumptionActivation = -5f;
		p.energyConsumptionWhenActive = -12f;
		p.SoundActiveLoop = Make.Clip("saw_loop", 1f);

		GameObject blade = Node("Blade", go.transform, new Vector3(0f, 0f, 2f)).gameObject;
		Box(blade, Vector3.zero, new Vector3(3f, 3f, 3f), true);
		AutoRotate spin = blade.AddComponent<AutoRotate>();
		spin.rotation = new Vector3(120f, 0f, 0f);
		SetAutoRotateVelocity fast = blade.AddComponent<SetAutoRotateVelocity>();
		fast.autoRotate = spin;
		fast.activeVelocity = 6f;
		blade.AddComponent<BotContinuousDamage>().hitFX = Fx("HitFX", blade.transform, "Sparks");
		BotImpactImpulse push = blade.AddComponent<BotImpactImpulse>();
		push.impulseDirection = new Vector3(0f, 0.3f, 1f);
		blade.AddComponent<TriggerContactSound>().contactSound = Make.Clip("saw_grind", 1f);
		// The guard over the blade is a part of its own that passes its damage on to the saw.
		GameObject guard = Node("Guard", go.transform, new Vector3(0f, 1.8f, 1.5f)).gameObject;
		Body(guard, 1f);
		Box(guard, Vector3.zero, new Vector3(1f, 0.5f, 3f), true);
		BotDependentPiece dependent = guard.AddComponent<BotDependentPiece>();
		dependent.mainPiece = p;
		dependent.health = 1000;
		dependent.weight = 0f;
		Mesh("BladeMesh", blade.transform, Vector3.zero, new Vector3(0.3f, 3f, 3f));
		ParticleSystem sparks = Node("Sparks", blade.transform, Vector3.zero).gameObject.AddComponent<ParticleSystem>();
		blade.AddComponent<PlayParticles>().particleSystem = new ParticleSystem[] { sparks };
		AutoTrigger(p, 6f);
		// On the sides the saw sits a little larger so it clears the wheels.
		ScaleSlotPiece scale = go.AddComponent<ScaleSlotPiece>();
		scale.scaledSlots = new int[] { (int)SlotPositions.Left, (int)SlotPositions.Right };
		scale.scale = new Vector3(1.2f, 1.2f, 1.2f);
		return go;
	}

	static GameObject Launcher(GameObject missile)
	{
		GameObject go = Make.Go("Launcher");
		BotSlotPiece p = Piece(go, 1500, true, 150f, BotSlotPiece.PiecePositioning.top);
		p.totalProjectiles = 4;
		// Each bot body inside the radius takes the damage once, however many colliders it has.
		p.explosionDamage = 10;
		p.explosionRadius = 6f;
		p.missileDistance = 25f;
		p.missileArcAngle = 60f;
		p.impulseForce = 3000f;
		p.frequency = 2f;
		p.loopAction = false;
		p.energyConsumptionActivation = -30f;
		p.SoundActivation = Make.Clip("missile_launch", 0.6f);

		GameObject rack = Node("Rack", go.transform, new Vector3(0f, 1f, 0f)).gameObject;
		BotLaunchMissiles launch = rack.AddComponent<BotLaunchMissiles>();
		launch.missilePrefabs = new BotMissileBehaviour[] { missile.GetComponent<BotMissileBehaviour>() };
		launch.missiles = new BotMissileBehaviour[0];
		launch.pivots = new Transform[4];
		for (int i = 0; i < 4; i++)
			launch.pivots[i] = Node("Pivot" + i, rack.transform, new Vector3(-1.5f + i, 0.5f, 0f), new Vector3(-45f, 0f, 0f));
		Mesh("RackMesh", rack.transform, Vector3.zero, new Vector3(4f, 1f, 2f));
		// The hatch over the rack swings open at the first volley and, fully open, is thrown off its hinge.
		GameObject hatch = Node("Hatch", go.transform, new Vector3(0f, 1.65f, 0f)).gameObject;
		HingeJoint hatchHinge = hatch.AddComponent<HingeJoint>();
		hatchHinge.connectedBody = go.GetComponent<Rigidbody>();
		Box(hatch, Vector3.zero, new Vector3(4f, 0.3f, 2f), false);
		TweenRotation open = hatch.AddComponent<TweenRotation>();
		open.to = new Vector3(-110f, 0f, 0f);
		open.duration = 0.3f;
		open.ignoreTimeScale = false;
		open.enabled = false;
		open.eventReceiver = hatch;
		open.callWhenFinished = "BreakPiece";
		BotTween openOnActivate = hatch.AddComponent<BotTween>();
		openOnActivate.tween = open;
		openOnActivate.tweenBack = false;
		BotBreakJoint breakOff = hatch.AddComponent<BotBreakJoint>();
		breakOff.body = Body(hatch, 1f);
		breakOff.jointToBreake = hatchHinge;
		// Heavier at its hinge edge, so it tumbles as it falls.
		breakOff.changeCenterOfMass = true;
		breakOff.centerOfMass = new Vector3(0f, 0f, -1f);
		Mesh("HatchMesh", hatch.transform, Vector3.zero, new Vector3(4f, 0.3f, 2f));
		Animation anim = rack.AddComponent<Animation>();
		anim.clip = new AnimationClip("RackOpen", 0.4f);
		BotCallAnimation call = rack.AddComponent<BotCallAnimation>();
		call.anim = anim;
		call.clipName = "RackOpen";
		AutoTrigger(p, 30f);
		return go;
	}

	// Pooled by BotLaunchMissiles: parked kinematic and disabled until launched.
	static GameObject Missile()
	{
		GameObject go = Make.Go("Missile");
		BotMissileBehaviour m = go.AddComponent<BotMissileBehaviour>();
		m.speed = 40f;
		m.rotationDamping = 4f;
		m.enabled = false;
		Rigidbody body = Body(go, 1f);
		body.isKinematic = true;
		body.useGravity = false;
		// The missile flies at scale 0.1 (SetParent), so the box is ten times its size.
		Box(go, Vector3.zero, new Vector3(10f, 10f, 20f), false);
		// Launched (OnActivate), it swells from that scale and back (tweenBack), at every launch, and spins about its length
		// (one impulse of torque).
		TweenScale swell = go.AddComponent<TweenScale>();
		swell.from = new Vector3(0.1f, 0.1f, 0.1f);
		swell.to = new Vector3(0.15f, 0.15f, 0.15f);
		swell.enabled = false;
		go.AddComponent<BotTweenScale>().tween = swell;
		BotApplyTorque spin = go.AddComponent<BotApplyTorque>();
		spin.body = body;
		spin.axis = Vector3.forward;
		spin.torque = 1f;
		spin.forceMode = ForceMode.Impulse;
		BotExplosionDamage boom = go.AddComponent<BotExplosionDamage>();
		boom.eventReceiver = go;
		boom.explosionSound = new AudioClip[] { Make.Clip("explosion", 1f) };
		boom.fxCreator = Fx("ExplosionFX", go.transform, "Explosion");
		m.particleEffect = Node("Trail", go.transform, Vector3.zero).gameObject.AddComponent<ParticleSystem>();
		Mesh("MissileMesh", go.transform, Vector3.zero, new Vector3(1f, 1f, 2f));
		return go;
	}

	static GameObject Battery(string name, int level, int price, float weight, float capacity, string upgrade)
	{
		GameObject go = Make.Go(name);
		BotBattery b = go.AddComponent<BotBattery>();
		Info(b, "Battery", level, price, 600, weight, 50, upgrade);
		b.capacity = capacity;
		b.capacity_damaged = capacity * 0.75f;
		return go;
	}

	static GameObject Generator(string name, int level, int price, float weight, float generation, string upgrade)
	{
		GameObject go = Make.Go(name);
		BotEnergyGenerator g = go.AddComponent<BotEnergyGenerator>();
		Info(g, "Generator", level, price, 600, weight, 50, upgrade);
		g.generationFactor = generation;
		g.generationFactor_damaged = generation / 2f;
		return go;
	}
}
