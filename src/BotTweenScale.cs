/*
 * Follows the same activation flow as BotTween but for a TweenScale, and plays it back with
 * Play(false) instead of PlayReverse.
 */
using UnityEngine;

public class BotTweenScale : MonoBehaviour
{
	public TweenScale tween;
	public bool tweenBack=true;
    public bool tweenBackOnDeactivate;

	public void OnActivate()
	{
        if (tween != null)
        {
		    tween.Play(true);

            if (tweenBack)
            {
            	tween.callWhenFinished = "TweenBack";
		    	tween.eventReceiver = gameObject;
            }
		}
	}
	
	public void TweenBack()
	{
        if (tween != null)
        {
	    	// The callback is cleared before playing back, so finishing the reverse run does not
	    	// call TweenBack again.
	    	tween.eventReceiver = null;
	    	tween.callWhenFinished = string.Empty;
            tween.Play(false);
	    }
	}

    public void OnDeactivate()
    {
        if (tweenBackOnDeactivate && tween != null)
        {
            tween.eventReceiver = null;
            tween.callWhenFinished = string.Empty;

            tween.Play(false);        	
        }
    }	
}
