using UnityEngine;

public class BotSlotPiece : BotComponent
{
	public PiecePositioning[] positions;
	public float energyConsumptionWhenActive;
	public bool isActivable = true;
	public bool autoActivate;
	public float frequency = 1;
	public bool loopAction = true;
	public Animation mainAnimation;
	public bool adjustAllAnimations = true;
	public TriggerAutoActivatePiece automatingTrigger;

	bool m_active;
	bool m_pressed;
	float lastActivation;

    public bool autoAdjustValues = true;
    public int impactDamage;
    public int impactDamageSecondary;
    public bool impactIgnoreArmor;
    public int continuousDamage;
    public float continuousDamageInterval = 0.25f;
    public bool continuousIgnoreArmor;
    public float impulseForce;
    public int explosionDamage;
    public float explosionRadius = 5;
    public float missileDistance = 12;
    public float missileArcAngle = 120;
	
	bool playingLoop;
	
	GameObject[] m_objects;
    float percentualDamage = 1.0f;

	public enum PiecePositioning{frontal, lateral, top}

    public bool dontRequireCore;
	
	public bool isActive
	{
		get {return m_pressed;}
	}

	public AudioClip SoundActivation;
	public AudioClip SoundActiveLoop;

	public GameObject[] GetPieceObjects()
	{
		return m_objects;
	}

	public override void Start ()
	{
		base.Start();

		SetAnimations();

		Destroyed += OnBreakPiece;

        if ( autoAdjustValues )
        {
            BotImpactDamage[] baseDamger = GetComponentsInChildren<BotImpactDamage>();
                        
            foreach ( BotImpactDamage imp in baseDamger)
            {
                // Scales each damage value by percentualDamage and rounds it. Impact 25 at 0.5
                // gives 12, because rounding goes to the even number. SetPercentualDamage has to
                // be called before Start to affect these values.
                imp.damage = Mathf.RoundToInt(impactDamage * percentualDamage);
                imp.damageSecondary = Mathf.RoundToInt(impactDamageSecondary * percentualDamage);
                imp.ignoreArmor = impactIgnoreArmor;
            }

            BotContinuousDamage[] continuousDamage = GetComponentsInChildren<BotContinuousDamage>();

            foreach (BotContinuousDamage dmg in continuousDamage)
            {
                dmg.damage = Mathf.RoundToInt(this.continuousDamage * percentualDamage);
                dmg.damageInterval = continuousDamageInterval;
                dmg.ignoreArmor = continuousIgnoreArmor;
            }

            BotImpactImpulse[] impulse = GetComponentsInChildren<BotImpactImpulse>();

            foreach (BotImpactImpulse imp in impulse)
            {
                imp.impulseForce = impulseForce;
            }

            BotLaunchMissiles[] missiles = GetComponentsInChildren<BotLaunchMissiles>();

            foreach (BotLaunchMissiles launcher in missiles)
            {
                launcher.arcAngle = missileArcAngle;
                launcher.distanceOrRadius = missileDistance;
                launcher.damage = explosionDamage;
                launcher.explosionRadius = explosionRadius;
                // The launcher's explosion force uses impulseForce.
                launcher.explosionForce = impulseForce;
                // The damage and radius values must be set before this call, because
                // SetTotalProjectiles copies them into each new missile.
                launcher.SetTotalProjectiles(totalProjectiles);
            }
        }

		// Triggers and auto-activation are only set up for a piece that has a core, unless
		// dontRequireCore is set.
		if (Core != null || dontRequireCore)
		{	
			BotTrigger[] triggers = GetComponentsInChildren<BotTrigger>();
			
			for (int i=0 ; i < triggers.Length ; i++)
			{
				triggers[i].CheckMyRigidbodies();
			}
			
			if (autoActivate)
			{
				TriggerAutoActivatePiece autotrigger = GetComponentInChildren<TriggerAutoActivatePiece>();
				
				if (autotrigger != null)
				{
					autotrigger.SetAutoActivate(true);
				}
			}
		}
	}

    public int totalProjectiles = 0;

	void UnparentJoints()
	{
		Joint[] joints = GetComponentsInChildren<Joint>();
		m_objects = new GameObject[joints.Length];
		
		for (int i=0; i<joints.Length; i++)
		{
			joints[i].transform.parent = null;
			m_objects[i] = joints[i].gameObject;
		}
	}

	public override void Update ()
	{
		base.Update();
		
		// Active pieces drain energy every frame. When SetEnergy reports the drain cannot be paid,
		// the piece deactivates.
		if (m_active && Core && !Core.SetEnergy( energyConsumptionWhenActive * Time.deltaTime ) )
		{
			OnDeactivatePiece();
		}
	}

	void SetAnimations()
	{
		//verifica se peca possui animação principal, ajusta velocidade de acordo com peca
		if (mainAnimation)
		{
			// Stretches the clip so one play lasts frequency seconds. A 2 second clip at a
			// frequency of 0.5 gives a speed of 4.
			float animationSpeed = mainAnimation.clip.length / frequency;
			
			//ajusta velocidade da animação principal
			if (adjustAllAnimations)
			{
				foreach (Animation anim in GetComponentsInChildren<Animation>())
				{
					foreach (AnimationState state in anim)
					{
						state.speed = animationSpeed;
					}
				}
			}
			else
			{
				mainAnimation[mainAnimation.clip.name].speed = animationSpeed;
			}
		}
	}

	public void OnInputActivate()
	{
		if (!isActivable)
			return;
	
		OnActivatePiece();
	}

	public void OnActivatePiece ()
	{
		// m_pressed is set even when activation fails; the piece then stays idle until the next press.
		m_pressed = true;
		
		//verifica se botão ainda está pressionado
		if (!m_active)
		{
            // ActivationEnergy() is checked first, so it runs even when dontRequireCore is set.
            if (ActivationEnergy() || dontRequireCore)
            {
                lastActivation = Time.time;
                m_active = true;

                //editado para aceitar lista de objetos. caso nao encontre nenhum, envia mensagem normalmente para
                //os paineis sem animacao / scripts de activacao automatica

                if (m_objects != null && m_objects.Length > 0)
                {
                    for (int i = 0; i < m_objects.Length; i++)
                    {
                        m_objects[i].BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
                    }
                }
                else
                {
                    BroadcastMessage("OnActivate", SendMessageOptions.DontRequireReceiver);
                }

                //verifica se peça ficará fazendo ação em loop, se sim será chamada novamente em "frequency" segundos
                if (loopAction)
                    Invoke("LoopAction", frequency);

                PlaySound();
            }
		}
	}

	
	//despressiona botão, interrompe ação em loop caso esteja ativa e lança mensagem para desativar acessórios
	public void OnDeactivatePiece()
	{
		m_pressed = false;

        float timeDiff = Time.time - lastActivation;

        //if time diff is less than time frequency, we have to wait some time to deactivate the piece
        //so the piece can complete very short action
        if (timeDiff < frequency)
            Invoke("BroadCastDeactivate", frequency - timeDiff);
        else
            BroadCastDeactivate();
	}

    //broadcast a OnDeactivate message to every object on this piece
    void BroadCastDeactivate()
    {
        m_active = false;

        //editado para aceitar lista de objetos. caso nao encontre nenhum, envia mensagem normalmente para
        //os paineis sem animacao / scripts de activacao
        if (m_objects != null && m_objects.Length > 0)
        {
            for (int i = 0; i < m_objects.Length; i++)
            {
                m_objects[i].BroadcastMessage("OnDeactivate", SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            BroadcastMessage("OnDeactivate", SendMessageOptions.DontRequireReceiver);
        }

        StopSound();
    }
	
	void LoopAction()
	{
        CancelInvoke("LoopAction");     //remove and loop action to avoid any loop being left

		//começa a processar próxima ação assim que termina a anterior
		m_active = false;
		if (m_pressed)
			OnActivatePiece();
		// A held piece that can't pay its next activation lets go, as when its drain fails in Update.
		if (m_pressed && !m_active)
			OnDeactivatePiece();
	}
	
	public void OnBreakPiece()
	{
		if (Core == null)
			return;
		
        // The piece is made inactivable before it deactivates, so input cannot re-activate it
        // while it breaks apart.
        isActivable = false;
        StopSound();
        OnDeactivatePiece();
		Core.OnBreakPiece(this);

		//desparenta juntas da pecas
		Joint[] joints = GetComponentsInChildren<Joint>();
		// Kept, so OnDestroy destroys the unparented joint objects too.
		m_objects = new GameObject[joints.Length];
		
		for (int i=0; i<joints.Length; i++)
		{
			joints[i].transform.parent = null;
			m_objects[i] = joints[i].gameObject;
			// Break limits of zero let the physics engine break these joints at once.
			joints[i].breakForce = 0;
			joints[i].breakTorque = 0;
			
			joints[i].rigidbody.centerOfMass = new Vector3(1,1,1);
			// Pushes the loose parts away from the core, which is why the core must still be set
			// here, before SetCore(null).
			joints[i].rigidbody.AddExplosionForce(2000, Core.cached_transform.position, 15);
		}
		
		//desativa scripts de ativação automática
		TriggerAutoActivatePiece[] scripts = GetComponentsInChildren<TriggerAutoActivatePiece>();
		
		for (int i=0; i<scripts.Length; i++)
		{
			scripts[i].enabled = false;
		}
		
		SetCore(null);
	}
	
	public void PlaySound()
	{
		if (AudioManager.instance != null)
		{
			if (SoundActivation != null)
				AudioManager.instance.PlaySound(gameObject, cached_transform, SoundActivation, 0, false, false);
				
			if (SoundActiveLoop != null)
			if (!playingLoop)
			{
				playingLoop = true;
				AudioManager.instance.PlaySound(gameObject, cached_transform, SoundActiveLoop, 0, true, false);
			}
		}	
	}
	
	public void StopSound()
	{
		if (AudioManager.instance != null && SoundActiveLoop != null)
		{
			AudioManager.instance.StopSound(gameObject, SoundActiveLoop);
			playingLoop = false;
		}
	}
	
	void OnDestroy()
	{
		if (m_objects != null)
		{
			for (int i=0; i<m_objects.Length ; i++)
			{
				// Unparented joint objects are no longer children of this piece, so they have to
				// be destroyed here explicitly.
				if (m_objects[i] != null)
					Destroy(m_objects[i]);
			}
		}
	}

    public void SetPercentualDamage(float damage)
    {
        this.percentualDamage = damage;
    }
}
