/*
 * Base behaviour for a bot part: it tracks its own health, draws passive energy from an assigned
 * core each frame, and raises events when its core is set, its health changes, it reaches zero
 * health or it collides. Until SetCore assigns a core, Update draws nothing and ActivationEnergy
 * returns false. A health change can also be passed on to the core, with affectCore set to false
 * on that call.
 */
using UnityEngine;

public class BotComponent : MonoBehaviour
{
	public delegate void BotDestroyed();

	public delegate void ActivateComponent();

	public delegate void BotCoreSet();

	public delegate void HealthSet(int healthValue, bool ignoreArmor, bool affectCore);

	public delegate void CollisionBegin(Collision collision);

	public string id;

	public int level;

	public bool unlockable;

	public string descriptionID;

	public string iconID;

	public string teamID;

	public string upgradedPieceName;

	public int health;

	public int price = 100;

	public int upgradePrice = 600;

	public float weight = 200f;

	public float energyConsumptionPassive;

	public float energyConsumptionActivation;

	protected int healthCurrent;

	protected UISlider healthBar;

	protected UISlider energyBar;

	private BotCore core;

	private Transform m_transform;

	public BotCore Core
	{
		get
		{
			return core;
		}
	}

	public BotComponent botComponent
	{
		get
		{
			return this;
		}
	}

	public Transform cached_transform
	{
		get
		{
			if (m_transform == null)
			{
				m_transform = base.transform;
			}
			return m_transform;
		}
	}

	public event BotDestroyed Destroyed;

	/// <summary>
	/// Raised from SetCore, and typed with the BotDestroyed delegate because both take no
	/// arguments.
	/// </summary>
	public event BotDestroyed OnBotCoreSet;

	public event ActivateComponent OnActivateComponent;

	public event HealthSet OnHealthSet;

	public event CollisionBegin OnCollisionBegin;

	public virtual void OnEnable()
	{
	}

	public virtual void OnDisable()
	{
	}

	public virtual void Start()
	{
		healthCurrent = health;
	}

	public virtual void Update()
	{
		if (core)
		{
			// Scaling by frame time makes energyConsumptionPassive a per-second rate, whatever the
			// frame rate.
			core.SetEnergy(energyConsumptionPassive * Time.deltaTime);
		}
	}

	public virtual void SetCore(BotCore core)
	{
		this.core = core;
		if (this.OnBotCoreSet != null)
		{
			this.OnBotCoreSet();
		}
	}

	/// <summary>
	/// Adds healthValue, negative for damage, then clamps the result to 0..health and refreshes the
	/// bar. Example: with health 100 and current 30, a value of -50 gives -20, which is clamped to
	/// 0 and fires Destroyed.
	/// </summary>
	public virtual void SetHealth(int healthValue, bool ignoreArmor, bool affectCore)
	{
		healthCurrent += healthValue;
		if (affectCore && core)
		{
			core.SetHealth(healthValue, ignoreArmor, false);
		}
		if (healthCurrent <= 0)
		{
			healthCurrent = 0;
			if (this.Destroyed != null)
			{
				this.Destroyed();
			}
		}
		if (healthCurrent > health)
		{
			healthCurrent = health;
		}
		if (healthBar)
		{
			healthBar.value = GetPercentualHealth();
		}
		if (this.OnHealthSet != null)
		{
			this.OnHealthSet(healthValue, ignoreArmor, affectCore);
		}
	}

	protected bool ActivationEnergy()
	{
		if (core)
		{
			return core.SetEnergy(energyConsumptionActivation);
		}
		return false;
	}

	public void SetHealthBar(UISlider healthBar)
	{
		this.healthBar = healthBar;
	}

	public void SetEnergyBar(UISlider energyBar)
	{
		this.energyBar = energyBar;
	}

	public float GetPercentualHealth()
	{
		return (float)healthCurrent / health;
	}

	private void OnCollisionEnter(Collision collision)
	{
		if (this.OnCollisionBegin != null)
		{
			this.OnCollisionBegin(collision);
		}
	}
}
