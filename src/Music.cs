/*
 * Pauses and resumes the AudioSource on this object through a shared instance, which Awake sets
 * and Singleton.Get reads; without an AudioSource both calls only log.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    private static Music _instance;
    public static Music instance { get { return Singleton.Get(ref _instance); } }

    void Awake()
    {
        _instance = this;
    }

    public void pause()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null) source.Pause();
        Debug.Log("Music paused");
    }

    public void resume()
    {
        AudioSource source = GetComponent<AudioSource>();
        if (source != null) source.Play();
        Debug.Log("Music resumed");
    }
}
