using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;
using System;

public class FBLoginManager : MonoBehaviour {
    private Action OnSyncFinish;
    public static int loginFrom = 0;
    public const int FROM_SETTING = 1;
    public const int FROM_HOME = 2;
    public const int FROM_POPUP = 3;
    public const int FROM_RANK = 4;

    public void FBLogout()
    {
        FB.LogOut();
        CPlayerPrefs.SetString("facebook_uid", string.Empty);
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("from", "setting");
        parameters.Add("result", "success");
        FacebookUtil.LogAppEvent("facebook_disconnect", parameters:parameters);
        if (ButtonFbHome.instance != null) {
            ButtonFbHome.instance.refreshUI();
        }
    }

    public static bool isBindFB()
    {
        return CPlayerPrefs.GetString("facebook_uid", string.Empty) != string.Empty;
    }

    public static bool isFBSync()
    {
        return CPlayerPrefs.GetBool("facebook_sync", false);
    }

    public void FBLogin(Action onLoginFinish, Action OnSyncFinish, int from)
    {
        loginFrom = from;
        this.OnSyncFinish += OnSyncFinish;
        FB.LogInWithReadPermissions(new List<string>{ "public_profile", "email", "user_friends" }, result =>
        {
            if (FB.IsLoggedIn)
            {
                CPlayerPrefs.SetString("facebook_uid", AccessToken.CurrentAccessToken.UserId);
                onLoginFinish();
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                if (loginFrom == FROM_SETTING) {
                    parameters.Add("from", "setting");
                } else if (loginFrom == FROM_HOME) { 
                    parameters.Add("from", "home");
                } else if (loginFrom == FROM_RANK) { 
                    parameters.Add("from", "rank");
                } else {
                    parameters.Add("from", "popup");
                }
                parameters.Add("result", "success");
                FacebookUtil.LogAppEvent("facebook_Login", parameters:parameters);
                DialogController.instance.ShowDialog(DialogType.Loading, DialogShow.OVER_CURRENT, string.Empty);
                NetDataSync sync = gameObject.AddComponent<NetDataSync>();
                sync.loadData(() =>
                {
                    if (sync.localIsNew) {
                        NetDataSync.post(this, onSyncFinish);
                    } else {
                        onSyncFinish();
                    }
                });
                #if UNITY_IOS || UNITY_ANDROID
                ChallengeRecordSync.postAll(this, () => {});
                #endif
            }
            else
            {
                onLoginFinish();
                DialogController.instance.CloseDialog(DialogType.Loading);
                DialogController.instance.ShowDialog(DialogType.FbFail, DialogShow.REPLACE_CURRENT, string.Empty);
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                if (loginFrom == FROM_SETTING) {
                    parameters.Add("from", "setting");
                } else if (loginFrom == FROM_HOME) { 
                    parameters.Add("from", "home");
                } else if (loginFrom == FROM_RANK) { 
                    parameters.Add("from", "rank");
                } else {
                    parameters.Add("from", "popup");
                }
                parameters.Add("result", "failed");
                FacebookUtil.LogAppEvent("facebook_Login", parameters:parameters);

            }
        });
    }

    void onSyncFinish()
    {
        DialogController.instance.CloseDialog(DialogType.Loading);
        if (!CPlayerPrefs.GetBool("facebook_sync", false))
        {
            CurrencyController.CreditBalance(60, "7");
            CPlayerPrefs.SetBool("facebook_sync", true);
        }
        if (ButtonFbHome.instance != null) {
            ButtonFbHome.instance.refreshUI();
        }
        OnSyncFinish();
        DialogController.instance.ShowDialog(DialogType.FbSuccess, DialogShow.REPLACE_CURRENT, string.Empty);
    }
}
