// The example's part prefabs in a fight, fired by the player's keys (a tap: one cycle) or
// held on the HUD's weapon button, as a touch does.
using System;
using UnityEngine;
using Xunit;

public class BotPartsTests : GameTest
{
	// The player's saved bot with these active pieces, against the quick match's Sparring (Hammer in
	// slot 0), standing still.
	static void StartWith(params string[] pieces)
	{
		BattlebotUtils.BotInformation bot = GameKeys.LoadSelectedBattlebot();
		bot.ActivePieces = new string[5];
		pieces.CopyTo(bot.ActivePieces, 0);
		GameKeys.SaveBattlebot(BattlebotUtils.BattlebotToString(bot));
		Fight.Start("QuickMatch", 0, false);
	}

	// Holds a part's trigger at a point, frame after frame, while the physics runs.
	static void Pin(Transform t, Func<Vector3> at, float seconds)
	{
		for (float s = 0f; s < seconds; s += Player.frameTime)
		{
			t.position = at();
			Player.Frame();
		}
	}

	static void Tap(KeyCode key)
	{
		Player.SetKey(key, true);
		Player.Frame();
		Player.SetKey(key, false);
	}

	static void Press(int slot, bool down)
	{
		BattleSceneManager.instance.activationButtons[slot].SendMessage("OnPress", down);
	}

	static Vector3 Far() { return Fight.Foe.transform.position + Vector3.up * 50f; }

	[Fact]
	public void HammerHitsOnceWithDamageThenWithSecondaryAndNeverItsOwnBot()
	{
		StartWith("Hammer");
		BotCore me = Fight.Me, foe = Fight.Foe;
		Transform head = me.pieces[0].GetComponentInChildren<BotImpactDamage>().transform;
		TrailRenderer trail = head.GetComponent<TrailRenderer>();
		Tap(KeyCode.K);
		Assert.True(trail.enabled);
		Pin(head, () => foe.transform.position, 0.1f);
		Assert.Equal(300 - 40, Fight.Health(foe));
		Pin(head, Far, 0.1f);
		Pin(head, () => foe.transform.position, 0.1f);
		Assert.Equal(300 - 40 - 10, Fight.Health(foe));
		Pin(head, () => me.transform.position, 0.1f);
		Assert.Equal(300, Fight.Health(me));
		Assert.Equal(120, Fight.Health(me.pieces[0]));

		// Once the swing is over the head is harmless and draws no trail; the next swing hits in full again.
		Pin(head, Far, 1.2f);
		Assert.False(trail.enabled);
		Pin(head, () => foe.transform.position, 0.1f);
		Assert.Equal(250, Fight.Health(foe));
		Pin(head, Far, 0.1f);
		Tap(KeyCode.K);
		Pin(head, () => foe.transform.position, 0.1f);
		Assert.Equal(250 - 40, Fight.Health(foe));
	}

	// The pad's left trigger held, the right one not: the hammer stays active until it is let go.
	[Fact]
	public void AHeldLeftTriggerHoldsTheFirstWeaponUntilLetGo()
	{
		StartWith("Hammer");
		BotSlotPiece hammer = Fight.Me.pieces[0];
		Player.SetAxis("joystick 1 axis 7", 1f);
		Player.Run(0.5f);
		Assert.True(hammer.isActive);
		Player.SetAxis("joystick 1 axis 7", 0f);
		Player.Run(0.5f);
		Assert.False(hammer.isActive);
	}

	[Fact]
	public void SawRepeatsItsDamageOnlyEveryInterval()
	{
		StartWith(null, "Saw");
		BotCore foe = Fight.Foe;
		Transform blade = Fight.Me.pieces[1].GetComponentInChildren<BotContinuousDamage>().transform;
		// Held in place: the saw's push would throw it off the blade.
		foe.rigidbody.isKinematic = true;
		Press(1, true);
		Pin(blade, () => foe.transform.position, 1f);
		int lost = 300 - Fight.Health(foe);
		Assert.Equal(0, lost % 6);
		Assert.InRange(lost / 6, 4, 5);
	}

	[Fact]
	public void ExplosionDamagesTheBotBodiesWithinItsRadiusAndNoneOutside()
	{
		StartWith(null, "Launcher");
		BotCore me = Fight.Me, foe = Fight.Foe;
		BotSlotPiece foeHammer = foe.pieces[0];
		BotExplosionDamage boom = me.pieces[1].GetComponentInChildren<BotLaunchMissiles>().missiles[0].GetComponent<BotExplosionDamage>();
		// 5.7 from the front of the challenger's hammer (radius 6), 6.2 from its core's box.
		boom.Explode(foe.transform.TransformPoint(new Vector3(0f, 0f, 10.2f)));
		Assert.Equal(110, Fight.Health(foeHammer));
		Assert.Equal(300, Fight.Health(foe));
		Assert.Equal(300, Fight.Health(me));
		// Behind the challenger, within reach of its core's box and of its rear wheels: one body, hit once.
		boom.Explode(foe.transform.TransformPoint(new Vector3(0f, 0f, -6f)));
		Assert.Equal(290, Fight.Health(foe));

		// The volley fired by the player lands on the challenger 25 ahead and spares the player's bot. Its
		// missiles swell from their flight scale and spin, at every volley; the hatch over them opens and is thrown off.
		foe.transform.position = me.transform.position + me.transform.forward * 25f;
		Player.Run(1f);
		BotBreakJoint hatch = me.pieces[1].GetComponentInChildren<BotBreakJoint>();
		Tap(KeyCode.I);
		Player.Run(0.1f);
		Transform missile = boom.transform;
		Assert.InRange(missile.localScale.x, 0.101f, 0.14f);
		Assert.True(missile.rigidbody.angularVelocity.magnitude > 0.5f);
		Player.Run(2f);
		Assert.Null(hatch.transform.parent);
		Assert.Null(hatch.GetComponent<HingeJoint>());
		Assert.Equal(new Vector3(0f, 0f, -1f), hatch.body.centerOfMass);
		Assert.True(Fight.Health(foe) < 290);
		Assert.True(Fight.Health(foeHammer) < 110);
		Assert.Equal(300, Fight.Health(me));
		Assert.Equal(120, Fight.Health(me.pieces[1]));
		Tap(KeyCode.I);
		Player.Run(0.1f);
		Assert.InRange(missile.localScale.x, 0.101f, 0.14f);
	}

	// The heavy core's own script puts its centre of mass at its ballast, at the bottom of its body.
	[Fact]
	public void HeavyCoreHasItsCentreOfMassAtItsBallast()
	{
		BattlebotUtils.BotInformation bot = GameKeys.LoadSelectedBattlebot();
		bot.Core = "CoreHeavy";
		GameKeys.SaveBattlebot(BattlebotUtils.BattlebotToString(bot));
		Fight.Start("QuickMatch", 0, false);
		Assert.Equal(new Vector3(0f, -1.75f, 0f), Fight.Me.rigidbody.centerOfMass);
	}

	// A held saw drains its battery. Held again with too little left, it lets go when its drain (3) or
	// its next cycle's activation (4.5) can't be paid; its blade stops hurting and the battery refills.
	[Theory]
	[InlineData(3f)]
	[InlineData(4.5f)]
	public void HeldPieceThatCantPayItsEnergyLetsGo(float energy)
	{
		StartWith(null, "Saw");
		BotCore me = Fight.Me, foe = Fight.Foe;
		BotSlotPiece saw = me.pieces[1];
		Press(1, true);
		Player.Run(1f);
		Assert.True(saw.isActive);
		Assert.True(me.EnergyCurrent < 95f);
		Press(1, false);
		Player.Run(1f);

		Press(1, true);
		me.EnergyCurrent = energy;
		Player.Run(1f);
		Assert.False(saw.isActive);
		float low = me.EnergyCurrent;
		Pin(saw.GetComponentInChildren<BotContinuousDamage>().transform, () => foe.transform.position, 0.5f);
		Assert.Equal(300, Fight.Health(foe));
		Assert.True(me.EnergyCurrent > low);
	}

	// A core wrecked by damage, or one whose last piece breaks off, is destroyed once: its pieces
	// come off, one explosion, and the battle ends.
	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void DestroyedCoreBreaksItsPiecesAndEndsTheBattle(bool wreckCore)
	{
		Fight.Start("QuickMatch", 0, false);
		BotCore foe = Fight.Foe;
		BotSlotPiece hammer = foe.pieces[0];
		if (wreckCore) Fight.Wreck(foe);
		else hammer.SetHealth(-1000, false, false);

		Assert.False(foe.IsFuntional);
		Assert.Null(foe.pieces[0]);
		Assert.Null(hammer.Core);
		Assert.Null(hammer.transform.parent);
		int explosions = 0;
		foreach (GameObject go in (GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(GameObject)))
			if (go.name == "Explosion(Clone)") explosions++;
		Assert.Equal(1, explosions);
		Player.Run(1f);
		Assert.True(GameObject.Find("WinnerLabel") != null);
		Assert.False(Fight.Me.IsFuntional);
	}
}
