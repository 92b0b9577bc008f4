/*
 * Builds a pool of missile clones and fires them at ground points spread along an arc around the
 * bot's core. SetTotalProjectiles must run first: it fills missiles and copies damage, radius and
 * force into each clone's explosion. OnActivate then parks every missile and schedules one
 * LaunchMissile per projectile, 0.1 s apart, and each call takes the next pool slot through
 * missileIndex.
 */
using UnityEngine;

public class BotLaunchMissiles : MonoBehaviour
{
	public int totalProjectiles = 1;
	public int damage = 10;
	public BotMissileBehaviour[] missilePrefabs;
	public Transform[] pivots;
	public float arcAngle = 120;
	public float delayMin = 0.1f;
	public float delayMax = 0.8f;
	
	public BotMissileBehaviour[] missiles;

	public float explosionRadius;
	public float explosionForce;
	public float distanceOrRadius;
	
	int missileIndex;
	BotCore core;
	
	public void SetTotalProjectiles(int total)
	{
		totalProjectiles = total;
	
		//destroy all missiles
		foreach (BotMissileBehaviour missile in missiles)
			Destroy(missile.gameObject);

		missiles = new BotMissileBehaviour[total];

		for (int i=0; i<missiles.Length; i++)
		{
			//clone random prefab 
			missiles[i] = (BotMissileBehaviour) Instantiate( missilePrefabs[ Random.Range(0, missilePrefabs.Length)] ) ;
			// Clones are given no parent here, so they stay parked far below the scene until
			// LaunchMissile places them, and OnDestroy has to remove them itself.
			missiles[i].SetPosition( new Vector3(0,-5000,0) );
			missiles[i].GetComponent<TweenScale>().duration = 0.3f;

			//get explosion, set explosion data
			BotExplosionDamage explosion =  missiles[i].GetComponentInChildren<BotExplosionDamage>();

			explosion.explosionDamage = this.damage;
			explosion.explosionRadius = this.explosionRadius;
			explosion.explosionForce = this.explosionForce;
		}
	}
	
	public void OnActivate()
	{
		//if missiles weren't initialized from function SetTotalProjectiles
		//get the core from my parent
		if (core == null)
		{
			// The core is looked up once, from the first BotSlotPiece under this hierarchy's root,
			// and reused after that.
			core = transform.root.GetComponentInChildren<BotSlotPiece>().Core;
		}
		
		this.missileIndex = 0;
		
		//launch mach missiles
		for (int i=0; i<totalProjectiles ; i++)
		{
			this.missiles[i].DismissMissile();
			Invoke("LaunchMissile", i * 0.1f);
		}
	}
	
	void LaunchMissile()
	{
		// Targets are spread evenly across the arc. With arcAngle 120 and three missiles, slots 0,
		// 1 and 2 use -yaw+30, -yaw+90 and -yaw+150 degrees. With one missile the divisor becomes
		// 1, so that missile uses -yaw+30.
		if (missileIndex < missiles.Length)
		{
			//calcula posição do alvo
            Vector2 targetOffset = Mathematik.GetPositionInRadius( distanceOrRadius,
	            	-core.cached_transform.eulerAngles.y+90-(arcAngle/2)+(arcAngle * ((float)missileIndex/(missiles.Length == 1 ? missiles.Length : missiles.Length - 1 ) ) ));
			
			Vector3 target = new Vector3( 	targetOffset.x,
			               							-1, //target height
			              							targetOffset.y
			               					);

			target += core.cached_transform.position;
			// Adding the core position also shifts the height, so y is set back to ground level
			// afterwards.
			target.y = -1;
			
			//desparenta mísseis, coloca no local do pivô correspondente + rotação de bot
			//seta alvo
			//inicia ataque
			missiles[missileIndex].SetParent(null);

            missiles[missileIndex].SetPosition( pivots[missileIndex].position );
            missiles[missileIndex].SetRotation(pivots[missileIndex].rotation);

			missiles[missileIndex].SetTarget( target );
			missiles[missileIndex].SendMessage("OnActivate");
		}
		
		missileIndex++;
	}
	
	void OnDestroy()
	{
		for (int i=0; i<missiles.Length ; i++)
		{
			if (missiles[i] != null)
				Destroy(missiles[i].gameObject);
		}
	}	
}
