using UnityEngine;

/// <summary>
/// Plays a set of UI tweens together. They ignore timeScale, so a group also runs while the game
/// is paused. With no tweens set, the active ones under this object are used.
/// </summary>
public class TweenGroupManager : MonoBehaviour
{
	public UITweener[] tweens;

	private UITweener[] Tweens()
	{
		if(tweens == null || tweens.Length == 0)
			tweens = GetComponentsInChildren<UITweener>();
		return tweens;
	}

	void Awake()
	{
		UITweener[] group = Tweens();
		for(int i = 0; i < group.Length; i++)
			if(group[i] != null)
				group[i].ignoreTimeScale = true;
	}

	public void PlayGroup(bool forward)
	{
		UITweener[] group = Tweens();
		for(int i = 0; i < group.Length; i++)
			if(group[i] != null)
				group[i].Play(forward);
	}

	public void ResetGroup()
	{
		UITweener[] group = Tweens();
		for(int i = 0; i < group.Length; i++)
			if(group[i] != null)
				group[i].ResetToBeginning();
	}
}
