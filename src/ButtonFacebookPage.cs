/*
 * Works like the ranking Facebook button but logs in with the settings source tag. When a uid is
 * stored, it keeps the image visible with the login sprite instead of hiding it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFacebookPage : MyButton
{
    public Sprite normal, login;
    public GameObject award;
    public Text awardTxt;
    private Image img;
    private FBLoginManager loginManager;
    private bool isFBBtnClicked;

    protected override void Start()
    {
        base.Start();
        loginManager = gameObject.AddComponent<FBLoginManager>();
        img = GetComponent<Image>();
        award.SetActive(!FBLoginManager.isFBSync());
        // Appending string.Empty turns the configured binding reward value into the label text.
        awardTxt.text = CombineDataUtils.getSettingsGlobal().binding + string.Empty;
        setStatus();
    }

    public override void OnButtonClick()
    {
        base.OnButtonClick();
        if (!isFBBtnClicked)
        {
            isFBBtnClicked = true;
            if (FBLoginManager.isBindFB())
            {
                loginManager.FBLogout();
                setStatus();
            }
            else
            {
                loginManager.FBLogin(setStatus, onSyncFinish, FBLoginManager.FROM_SETTING);
            }
        }
    }

    private void onSyncFinish()
    {
        award.SetActive(false);
    }

    private void setStatus()
    {
        // A non-empty stored uid counts as logged in, while the empty default means no uid was
        // saved.
        if (CPlayerPrefs.GetString("facebook_uid", string.Empty) != string.Empty)
        {
            img.overrideSprite = login;
        }
        else
        {
            img.overrideSprite = normal;
        }
    }
}
