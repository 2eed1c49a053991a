/*
 * Holds event delegates for game actions on a component that stores itself as the static instance
 * when it wakes.
 */
using UnityEngine;

public class JobWorker : MonoBehaviour {

   # region Events
   public System.Action<string> onEnterScene;
   public System.Action onLink2Store;
   public System.Action onDailyGiftReceived;
   public System.Action onShowBanner;
   public System.Action onCloseBanner;
   public System.Action onShowFixedBanner;
   public System.Action onShowInterstitial;
   #endregion

   public static JobWorker instance;

    void Awake ()
    {
        instance = this;
	}

    void Start() {
    }
}
