/*
 * Plays clipName on anim when an OnActivate or OnDeactivate message arrives and its flag allows
 * it, optionally after a delay, and plays a sound through AudioManager. Both paths share
 * PlayAnimation.
 */
using UnityEngine;

public class BotCallAnimation : MonoBehaviour
{

    public bool playOnActivate = true;
    public bool playOnDeactivate = false;
    public Animation anim;
    public string clipName;
    public float crossfadeLength = 0;
    public float delay = 0;
    public AudioClip sound;
    public float soundDelay;

    private void PlayAnimation()
    {
        // A clip that is already playing is stopped first, so each call starts it over.
        if (anim.IsPlaying(clipName))
        {
            anim.Stop(clipName);
        }
        // Zero switches instantly; any other value blends over that many seconds.
        if (crossfadeLength == 0)
        {
            anim.Play(clipName);
        }
        else
        {
            anim.CrossFade(clipName, crossfadeLength);
        }
    }

    private void OnActivate()
    {
        if (!playOnActivate)
            return;

        if (delay == 0)
        {
            PlayAnimation();
        }
        else
        {
            // Invoke finds PlayAnimation by name, so renaming that method silently stops delayed
            // playback.
            Invoke("PlayAnimation", delay);
        }

        // The sound ignores delay and waits only soundDelay.
        if (sound && AudioManager.instance)
        {
            AudioManager.instance.PlaySound(gameObject, transform.position, sound, soundDelay, false, false);
        }
    }

    private void OnDeactivate()
    {
        if (!playOnDeactivate)
            return;


        if (delay == 0)
        {
            PlayAnimation();
        }
        else
        {
            Invoke("PlayAnimation", delay);
        }

        if (sound && AudioManager.instance)
        {
            AudioManager.instance.PlaySound(gameObject, transform.position, sound, soundDelay, false, false);
        }
    }
}
