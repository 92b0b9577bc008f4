/*
 * Scene singleton that switches between background tween groups: SelectBackground calls
 * PlayGroup(true) on the chosen group and PlayGroup(false) on the previously current one, and
 * Start selects group 0.
 */
using UnityEngine;

public class BackgroundManager : MonoBehaviour {

    public static BackgroundManager instance;

    public TweenGroupManager[] backgroundTweens;
    int currentBackground;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

	// Use this for initialization
	void Start () {
        SelectBackground(0);
	}

    /// <summary>
    /// Advances to the next group, wrapping to 0 after the last.
    /// </summary>
    void NextBackground()
    {
        if(currentBackground + 1 < backgroundTweens.Length)
            SelectBackground(currentBackground + 1);
        else
            SelectBackground(0);
    }

    public void SelectBackground(int index)
    {
        for (int i = 0; i < backgroundTweens.Length; i++) {
            // Selecting the current index only replays it with true.
            if (i == index)
                backgroundTweens[i].PlayGroup(true);
            else if(currentBackground == i)
                backgroundTweens[i].PlayGroup(false);
        }

        currentBackground = index;
    }
}
