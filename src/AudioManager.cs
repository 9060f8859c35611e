using UnityEngine;

/// <summary>
/// Plays the game's sounds: clips are grouped (the first PlaySound argument) and played on one of
/// the sources (the third). Source 16 is the music source.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [System.Serializable]
    public class SoundGroup
    {
        public AudioClip[] clips;
    }

    public static AudioManager Ins;

    public AudioSource[] audioSources;
    public SoundGroup[] sounds;
    public AudioClip buildMusic;

    //Public address
    public AudioSource paSource;
    public AudioClip[] paClips;

    // One object per reverb zone; only the active one is live.
    public GameObject[] reverbZones;

    private void Awake()
    {
        Ins = this;
    }

    /// <summary>
    /// Puts the clip on the source and plays it, replacing whatever that source was playing.
    /// </summary>
    public void PlaySound(int group, int index, int source = 0, bool loop = false)
    {
        AudioSource s = audioSources[source];
        s.clip = sounds[group].clips[index];
        s.loop = loop;
        s.Play();
    }

    /// <summary>
    /// Stops the source only if it still holds that clip, so a later sound on it plays on.
    /// </summary>
    public void StopSound(int group, int index, int source)
    {
        if (audioSources[source].clip == sounds[group].clips[index])
        {
            audioSources[source].Stop();
        }
    }

    public void PlayPA(int index, bool loop)
    {
        paSource.clip = paClips[index];
        paSource.loop = loop;
        paSource.Play();
    }

    public void ChangeReverbZone(int zone)
    {
        for (int i = 0; i < reverbZones.Length; i++)
        {
            reverbZones[i].SetActive(i == zone);
        }
    }
}
