/*
 * Hands one of its clips to AudioManager, by default on Start, and does nothing when no
 * AudioManager instance exists.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {

    public AudioClip[] clips;
    int currentIndex;
    public bool playOnStart = true;
	// Use this for initialization
	void Start () {
        if (playOnStart)
            PlayMusic();
    }
	
    public void PlayMusic()
    {
        if (AudioManager.instance)
        {
            // currentIndex starts at 0 and isn't changed in this class.
            AudioManager.instance.PlayMusic(clips[currentIndex]);
        }
    }
}
