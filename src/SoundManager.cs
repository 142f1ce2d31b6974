/*
 * Plays named clips from the Audio folder of Resources through one AudioSource, which is kept
 * across scene loads.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    private static SoundManager instance;
    public AudioSource audiosource;
    public AudioClip clip;
    public static SoundManager Instance
    {
        get
        {
            // Null until a SoundManager's Awake runs; each Awake overwrites it, so the last one to
            // wake wins.
            return instance;
        }
    }


    private void Awake()
    {
        instance = this;
        audiosource = gameObject.GetComponent<AudioSource>();
        if (audiosource == null)
        {
            audiosource = gameObject.AddComponent<AudioSource>();
            audiosource.playOnAwake = false;
           
        }        
        GameObject.DontDestroyOnLoad(this);
    }

    // Use this for initialization
    void Start()
    {
       
    }

    /// <summary>
    /// Each call loads Audio/name and restarts the single source, cutting off any sound still
    /// playing. An empty or null name does nothing, and a name with no clip leaves the clip null.
    /// </summary>
    public void PlayAudioSource(string AudioSourceName)
    {
        if (string.IsNullOrEmpty(AudioSourceName))
        {
            return;
        }
        clip = Resources.Load<AudioClip>("Audio/" + AudioSourceName);
        audiosource.clip = clip;
        audiosource.Play();
    }

    public void StopAudioSource()
    {
        if (audiosource.isPlaying)
        {
            audiosource.Stop();
        }
    }

    public void SetSound(float value)
    {
        audiosource.volume = value;
    }


}
