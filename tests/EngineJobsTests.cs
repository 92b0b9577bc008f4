// Jobs of the game's code that rest on the engine stand-in (triggers, invokes, instantiation, audio).
using UnityEngine;
using Xunit;

public class EngineJobsTests : GameTest
{
	// The saved (here: default) bot, built as the battle scene builds it, after GameSettings exists.
	static BotCore Bot(Vector3 position, Quaternion rotation)
	{
		// GameSettings is created in its own build step before the bot. The position, rotation and
		// false flag go straight to InstantiateBattlebot, and the frame lets the bot's components
		// start before the test uses them.
		Player.Build(() => new GameObject("GameSettings").AddComponent<GameSettings>());
		BotCore core = BattlebotUtils.InstantiateBattlebot(GameKeys.LoadSelectedBattlebot(), position, rotation, false);
		Player.Frame();
		return core;
	}

	/// <summary>
	/// Builds a small audio manager with a pool limit of maxSources, its own music source and an
	/// audio player prefab made as an asset, from which PlaySound can clone players.
	/// </summary>
	static AudioManager Audio(int maxSources)
	{
		AudioManager audio = null;
		Player.Build(() =>
		{
			new GameObject("GameSettings").AddComponent<GameSettings>();
			audio = new GameObject("AudioManager").AddComponent<AudioManager>();
			audio.maxSources = maxSources;
			audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
			audio.audioPlayerPrefab = Player.MakeAsset(() =>
			{
				GameObject go = new GameObject("AudioPlayer");
				go.AddComponent<AudioPlayer>().source = go.AddComponent<AudioSource>();
				return go;
			}).GetComponent<AudioPlayer>();
		});
		Player.Frame();
		return audio;
	}

	[Fact]
	public void FallTriggerTakesShareOfCurrentHealthAndReturnsBotToSpawnPose()
	{
		Vector3 spawn = new Vector3(5f, 2f, 0f);
		Quaternion facing = Quaternion.Euler(0f, 90f, 0f);
		BotCore core = Bot(spawn, facing);
		Player.Build(() =>
		{
			GameObject fall = new GameObject("FallTrigger");
			fall.transform.position = new Vector3(0f, -40f, 0f);
			BoxCollider box = fall.AddComponent<BoxCollider>();
			box.size = new Vector3(100f, 10f, 100f);
			box.isTrigger = true;
			// The trigger is 100 by 100 wide and 10 high, centred 40 below the origin, and it
			// takes half of the bot's current health.
			fall.AddComponent<RespawnEvent>().percentualDamage = 0.5f;
		});
		core.SetHealth(-75, true, false);
		Assert.Equal(225f / 300f, core.GetPercentualHealth(), 4);

		// Falls off the arena into the trigger, tumbled.
		core.transform.position = new Vector3(0f, -40f, 0f);
		core.transform.rotation = Quaternion.Euler(40f, 0f, 20f);
		core.rigidbody.velocity = new Vector3(0f, -30f, 0f);
		// One frame is enough: within it the trigger both moves the bot back and applies the
		// damage.
		Player.Frame();

		Assert.True(Vector3.Distance(spawn, core.transform.position) < 0.05f, "position " + core.transform.position);
		// Taking the absolute dot product accepts either sign, since q and -q describe the same
		// rotation.
		Assert.True(Mathf.Abs(Quaternion.Dot(facing, core.transform.rotation)) > 0.99999f);
		// The fall speed of 30 is cleared at the spawn point, not carried over.
		Assert.True(core.rigidbody.velocity.magnitude < 0.5f);
		// Half of the current 225 is 112.5, truncated to 112: 113 of 300 are left.
		Assert.Equal(113f / 300f, core.GetPercentualHealth(), 4);
	}

	[Fact]
	public void HammerSpringSwingsToTargetAngleAndBackAfterDuration()
	{
		BotCore core = Bot(Vector3.zero, Quaternion.identity);
		// The saved bot is the default one, and the piece in its slot 0 carries the spring switch.
		BotSwitchSpringAngle swing = core.pieces[0].GetComponentInChildren<BotSwitchSpringAngle>();
		HingeJoint hinge = swing.target;
		Assert.Equal(swing.baseAngle, hinge.spring.targetPosition);

		// The bot is activated first; ActivatePiece then moves the spring target at once.
		core.ActivateBattlebot();
		core.ActivatePiece(0);
		Assert.Equal(swing.targetAngle, hinge.spring.targetPosition);
		// Just before the duration ends the target angle holds; 0.15 s later the end has passed
		// and the spring is back at the base angle.
		Player.Run(swing.duration - 0.1f);
		Assert.Equal(swing.targetAngle, hinge.spring.targetPosition);
		Player.Run(0.15f);
		Assert.Equal(swing.baseAngle, hinge.spring.targetPosition);
	}

	[Fact]
	public void DelayedSwingWaitsHoldsWithoutDurationAndDeactivationResetsAndCancelsIt()
	{
		GameObject arm = null;
		HingeJoint hinge = null;
		Player.Build(() =>
		{
			arm = new GameObject("Arm");
			hinge = arm.AddComponent<HingeJoint>();
			BotSwitchSpringAngle s = arm.AddComponent<BotSwitchSpringAngle>();
			s.target = hinge;
			s.baseAngle = -10f;
			s.targetAngle = 60f;
			// A duration of 0 holds the swing until deactivation, as the 1 s run below shows; the
			// 0.2 s delay postpones its start.
			s.duration = 0f;
			s.delay = 0.2f;
			s.resetOnDeactivate = true;
		});
		Player.Frame();
		Assert.Equal(-10f, hinge.spring.targetPosition);

		arm.SendMessage("OnActivate");
		// At 0.1 s the delay has not passed; at 0.3 s in total it has.
		Player.Run(0.1f);
		Assert.Equal(-10f, hinge.spring.targetPosition);
		Player.Run(0.2f);
		Assert.Equal(60f, hinge.spring.targetPosition);
		Player.Run(1f);
		Assert.Equal(60f, hinge.spring.targetPosition);

		arm.SendMessage("OnDeactivate");
		// With resetOnDeactivate set, the base angle comes back at once, without a frame.
		Assert.Equal(-10f, hinge.spring.targetPosition);

		// Deactivated before the delay is over: the pending swing never comes.
		arm.SendMessage("OnActivate");
		Player.Run(0.1f);
		arm.SendMessage("OnDeactivate");
		Player.Run(0.5f);
		Assert.Equal(-10f, hinge.spring.targetPosition);
	}

	[Fact]
	public void AudioPlayersAreReusedRoundRobinUpToMaxSourcesSkippingPersistentOnes()
	{
		AudioManager audio = Audio(3);
		// Nothing has played yet: there is nothing to stop.
		audio.StopAllSounds();
		GameObject asker = audio.gameObject;
		AudioClip a = Make.Clip("a", 5f), b = Make.Clip("b", 5f), c = Make.Clip("c", 5f), d = Make.Clip("d", 5f), e = Make.Clip("e", 5f);

		// Only this first sound is persistent, by its last argument.
		audio.PlaySound(asker, Vector3.zero, a, 0f, false, true);
		audio.PlaySound(asker, Vector3.zero, b, 0f, false, false);
		audio.PlaySound(asker, Vector3.zero, c, 0f, false, false);
		// The pool is full: it wraps, skips the persistent first player and cuts the second one off.
		audio.PlaySound(asker, Vector3.zero, d, 0f, false, false);
		audio.PlaySound(asker, Vector3.zero, e, 0f, false, false);
		Player.Frame();

		AudioPlayer[] players = audio.GetComponentsInChildren<AudioPlayer>();
		Assert.Equal(3, players.Length);
		// The players come back in pool order, so the clips read a, d, e: d took b's player and e
		// took c's.
		Assert.Equal(new[] { a, d, e }, System.Array.ConvertAll(players, p => p.source.clip));
		Assert.All(players, p => Assert.True(p.source.isPlaying));
	}

	[Fact]
	public void SoundIsDroppedWhileAllPlayersArePersistentUntilAPersistentClipEnds()
	{
		AudioManager audio = Audio(2);
		GameObject asker = audio.gameObject;
		AudioClip loop = Make.Clip("long", 5f), shortClip = Make.Clip("short", 0.5f), extra = Make.Clip("extra", 1f);
		audio.PlaySound(asker, Vector3.zero, loop, 0f, false, true);
		audio.PlaySound(asker, Vector3.zero, shortClip, 0f, false, true);

		// Both players are persistent and the limit is 2, so the extra sound is dropped and no
		// third player is made.
		audio.PlaySound(asker, Vector3.zero, extra, 0f, false, false);
		AudioPlayer[] players = audio.GetComponentsInChildren<AudioPlayer>();
		Assert.Equal(2, players.Length);
		Assert.Equal(new[] { loop, shortClip }, System.Array.ConvertAll(players, p => p.source.clip));

		// The short clip has ended, which frees its player; the long one keeps playing.
		Player.Run(1f);
		audio.PlaySound(asker, Vector3.zero, extra, 0f, false, false);
		// The freed player is reused for the extra clip; the array still holds the same two
		// components, so no player was created or destroyed.
		Assert.Equal(new[] { loop, extra }, System.Array.ConvertAll(players, p => p.source.clip));
		Assert.True(players[0].source.isPlaying);
	}
}
