/*
 * Plays the assigned NGUI tweener forward or in reverse depending on a boolean.
 */
using UnityEngine;

public class ToggleTween : MonoBehaviour {

	[SerializeField]
	private UITweener m_tweener;

	public void Play(bool forward)
	{
		if(forward)
			m_tweener.PlayForward();
		else
			m_tweener.PlayReverse();
	}

}
