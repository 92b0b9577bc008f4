/*
 * Plays music through one AudioSource and sound effects through a pool of AudioPlayer instances
 * owned by a single persistent AudioManager. Players are created lazily up to maxSources and
 * handed out round robin through player_index, skipping any marked persistent; effects are found
 * again later by matching asker, clip and playing state. Volumes come from GameSettings at the
 * moment playback starts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {

    public static AudioManager instance;

    public AudioSource musicSource;

    public AudioPlayer audioPlayerPrefab;
    List<AudioPlayer> audioPlayers = new List<AudioPlayer>();

    public int player_index;
    public int maxSources = 8;
	
    /// <summary>
    /// The first instance survives scene loads; any later one destroys its own GameObject.
    /// </summary>
    void Awake() {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
            Destroy(this.gameObject);
    }

	void OnDestroy () {
        if (instance == this)
            instance = null;
	}

    

    public void PlayMusic(AudioClip clip)
    {
        PlayMusic(clip, true);
    }

    /// <summary>
    /// Volume and loop are set on every call; AdjustMusicVolume reapplies the volume setting to a
    /// track already playing.
    /// </summary>
    public void PlayMusic(AudioClip clip, bool loop) {
        if (musicSource.isPlaying)
            musicSource.Stop();

        musicSource.clip = clip;
        musicSource.volume = GameSettings.instance.VolumeMusic;
        musicSource.loop = loop;

        musicSource.Play();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void PlaySound(GameObject asker, Vector3 position, AudioClip clip, float delay, bool loop, bool persistent)
    {
        PlaySound(asker, position, null, clip, delay, loop, persistent);
    }

    public void PlaySound(GameObject asker, Transform followTarget, AudioClip clip, float delay, bool loop, bool persistent)
    {
        PlaySound(asker, Vector3.zero, followTarget, clip, delay, loop, persistent);
    }

    /// <summary>
    /// Convenience overload that always plays as non-persistent.
    /// </summary>
    public void PlaySound(GameObject asker, Transform followTarget, AudioClip clip, float delay = 0f, bool loop = false) { PlaySound(asker, followTarget, clip, delay, loop, false); }

    void PlaySound(GameObject asker, Vector3 position, Transform followTarget, AudioClip clip, float delay, bool loop, bool persistent)
    {
        if (audioPlayers == null)
            audioPlayers = new List<AudioPlayer>();

        // Index past the end: grow the pool while under maxSources, otherwise wrap to 0 and reuse
        // the oldest slot. Example with maxSources 8: the first eight calls create players 0 to 7,
        // the ninth reuses player 0.
        if (player_index >= audioPlayers.Count)
        {
            if (audioPlayers.Count < maxSources)
            {
                AudioPlayer newPlayer = ((GameObject)Instantiate(audioPlayerPrefab.gameObject)).GetComponent<AudioPlayer>();
                audioPlayers.Add(newPlayer);
                newPlayer.cachedTransform.parent = this.transform;
            }
            else
                player_index = 0;
        }

        if(audioPlayers[player_index].persistent)
        {
            // search the next non-persistent source
            int failCount = 0;
            // Advances with wrap-around; after checking as many players as the pool holds, the
            // sound is dropped with a warning.
            while (audioPlayers[player_index].persistent)
            {
                player_index++;

                if (player_index >= audioPlayers.Count)
                    player_index = 0;

                failCount++;

                if(failCount >= audioPlayers.Count) // check if all the audio players are busy
                {
                    Debug.LogWarning("Audio Manager: All the audio players are busy with persistent audioClips.");
                    return;
                }
            }
        }

        // A follow target takes precedence; otherwise the player is placed at the given position.
        if (followTarget != null)
            audioPlayers[player_index].SetFollowTarget(followTarget);
        else
            audioPlayers[player_index].cachedTransform.position = position;

        audioPlayers[player_index].Play(clip, asker, GameSettings.instance.VolumeMaster, delay, loop);
        // Set after Play, a persistent player is skipped by later calls until its flag is cleared.
        audioPlayers[player_index].persistent = persistent;

        // The next call starts at the following slot; a value past the end is handled at the top
        // of that call.
        player_index++;
    }



    /// <summary>
    /// Only the first playing player matching both asker and clip is changed.
    /// </summary>
    public void SetPitchUpdateEvent(GameObject asker, AudioClip clip, AudioPlayer.FloatUpdate pitchEvent)
    {
        for (int i = 0; i < audioPlayers.Count; i++)
        {
            if (audioPlayers[i] != null && audioPlayers[i].source.isPlaying && audioPlayers[i].asker == asker && audioPlayers[i].source.clip == clip)
            {
                audioPlayers[i].SetPitchEvent(pitchEvent);
                break;
            }
        }
    }

    public void SetVolumeUpdateEvent(GameObject asker, AudioClip clip, AudioPlayer.FloatUpdate volumeEvent)
    {
        for (int i = 0; i < audioPlayers.Count; i++)
        {
            if (audioPlayers[i] != null && audioPlayers[i].source.isPlaying && audioPlayers[i].asker == asker && audioPlayers[i].source.clip == clip)
            {
                audioPlayers[i].SetVolumeEvent(volumeEvent);
                break;
            }
        }
    }

    /// <summary>
    /// Stops only the first playing match; other players with the same asker and clip keep playing.
    /// </summary>
    public void StopSound(GameObject asker, AudioClip clip) {

        for (int i = 0; i < audioPlayers.Count; i++) {
            if (audioPlayers[i] != null && audioPlayers[i].source.isPlaying && audioPlayers[i].asker == asker && audioPlayers[i].source.clip == clip) {
                audioPlayers[i].Stop();
                break;
            }
        }
    }

    public void AdjustMusicVolume() {
        if (musicSource && musicSource.isPlaying)
            musicSource.volume = GameSettings.instance.VolumeMusic;
    }

    public void StopAllSounds() {
        for (int i = 0; i < audioPlayers.Count; i++) {
            audioPlayers[i].Stop();
        }
    }
}
