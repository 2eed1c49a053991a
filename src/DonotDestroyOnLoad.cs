using UnityEngine;
using Umeng;
using Cross;

public class DonotDestroyOnLoad : MonoBehaviour {
	public static DonotDestroyOnLoad instance = null;
   
	void Awake()
    {
        if (instance == null) {
            instance = this;
        } else if (instance != this) {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
	
	void Start() {
		string umengAppKey = ConfigController.Config.umengAppKeyAndroid.Trim ();
		#if UNITY_IOS
		umengAppKey = ConfigController.Config.umengAppKeyIOS.Trim ();
		#endif
		Umeng.Analytics.StartWithAppKeyAndChannelId (umengAppKey, ConfigController.Config.umengChannel);
	}
}
