using UnityEngine;

/// <summary>
/// One voice of AudioManager's pool. It plays a clip, follows a target, and takes its pitch and
/// volume from callbacks each frame. It stops by itself when its asker or target is destroyed,
/// and frees itself (persistent cleared) when a clip ends.
/// </summary>
public class AudioPlayer : MonoBehaviour
{
	public delegate float FloatUpdate();

	public AudioSource source;
	public GameObject asker;
	public bool persistent;

	private Transform m_transform;
	private Transform followTarget;
	private bool hasAsker, hasTarget, newTarget, waiting, active;
	private FloatUpdate pitchEvent, volumeEvent;
	private float baseVolume = 1f;

	public Transform cachedTransform
	{
		get
		{
			if(m_transform == null)
				m_transform = transform;
			return m_transform;
		}
	}

	/// <summary>
	/// Called just before Play for a sound that follows; a Play without it plays in place.
	/// </summary>
	public void SetFollowTarget(Transform target)
	{
		followTarget = target;
		hasTarget = target != null;
		newTarget = true;
		if(hasTarget)
			cachedTransform.position = target.position;
	}

	/// <summary>
	/// volume is the master volume; a volume event's value is multiplied by it.
	/// </summary>
	public void Play(AudioClip clip, GameObject asker, float volume, float delay, bool loop)
	{
		CancelInvoke("StartSource");
		if(!newTarget)
		{
			followTarget = null;
			hasTarget = false;
		}
		newTarget = false;
		this.asker = asker;
		hasAsker = asker != null;
		pitchEvent = null;
		volumeEvent = null;
		baseVolume = volume;

		source.Stop();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.pitch = 1f;
		active = true;
		waiting = delay > 0f;
		if(waiting)
			Invoke("StartSource", delay);
		else
			source.Play();
	}

	void StartSource()
	{
		waiting = false;
		source.Play();
	}

	public void SetPitchEvent(FloatUpdate pitchEvent)
	{
		this.pitchEvent = pitchEvent;
	}

	public void SetVolumeEvent(FloatUpdate volumeEvent)
	{
		this.volumeEvent = volumeEvent;
	}

	public void Stop()
	{
		CancelInvoke("StartSource");
		source.Stop();
		Clear();
	}

	void Clear()
	{
		active = false;
		waiting = false;
		persistent = false;
		followTarget = null;
		hasTarget = false;
		pitchEvent = null;
		volumeEvent = null;
	}

	void Update()
	{
		if(!active)
			return;
		if((hasAsker && asker == null) || (hasTarget && followTarget == null))
		{
			Stop();
			return;
		}
		if(!waiting && !source.isPlaying)
		{
			Clear();
			return;
		}
		if(hasTarget)
			cachedTransform.position = followTarget.position;
		if(pitchEvent != null)
			source.pitch = pitchEvent();
		if(volumeEvent != null)
			source.volume = volumeEvent() * baseVolume;
	}
}
