/*
 * Publishes the inspector's GameConfig as a static in Awake; anything that reads it before then
 * sees null.
 */
using UnityEngine;

public class ConfigController : MonoBehaviour
{
    public static GameConfig Config;
    public GameConfig config;

    void Awake()
    {
        Config = config;
    }
}
