using UnityEngine;

public class Sound : MonoBehaviour
{
    public enum Button { Default }
    public enum Others { Match, AddGold, Shake, Stamp, Boom, applause, daily_win, daily_star, daily_win_normal, daily_bonus, daily_clear }

    private static Sound _instance;
    public static Sound instance { get { return Singleton.Get(ref _instance); } }

    void Awake()
    {
        _instance = this;
    }

    public void PlayButton(Button type)
    {
        Debug.Log("Sound: " + type);
    }

    public void Play(Others type)
    {
        Debug.Log("Sound: " + type);
    }
}

/// <summary>
/// Service singletons that need no wiring are made on first use when the scene holds none.
/// </summary>
static class Singleton
{
    public static T Get<T>(ref T field) where T : MonoBehaviour
    {
        if (field == null)
        {
            field = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return field;
    }
}
