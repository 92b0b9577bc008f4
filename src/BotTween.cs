/*
 * Plays a tween forward on activation and reverses it when the tween finishes or, if enabled, on
 * deactivation.
 */
using UnityEngine;

public class BotTween : MonoBehaviour
{
	public UITweener tween;
	public bool tweenBack=true;
    public bool tweenBackOnDeactivate;

	public void OnActivate()
	{
        if (tween != null)
        {
            tween.Play(true);

            if (tweenBack)
            {
            	// Registers TweenBack as the finish callback on this object, so the forward run
            	// reverses itself.
            	tween.callWhenFinished = "TweenBack";
		    	tween.eventReceiver = gameObject;
            }
		}
	}
	
	public void TweenBack()
	{
        if (tween != null)
        {
	    	// Clearing the callback stops the reverse run from calling TweenBack again.
	    	tween.eventReceiver = null;
	    	tween.callWhenFinished = string.Empty;
            tween.PlayReverse();
	    }
	}

    public void OnDeactivate()
    {
        if (tweenBackOnDeactivate && tween != null)
        {
            tween.eventReceiver = null;
            tween.callWhenFinished = string.Empty;

            tween.PlayReverse();
        }
    }	
}
