/*
 * Home-screen Facebook button that opens the friend invite dialog once an account is bound and
 * otherwise logs in with the home source tag. A static instance lets other code reach it while it
 * exists, and refreshUI re-reads the sync state and reward text. Through IPairSprite its two
 * sprites can be swapped, and RefreshState then reapplies them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonFbHome : MyButton, IPairSprite
{
    public static ButtonFbHome instance;
    public Sprite normal, login;
    public GameObject award, inviteRewardTip;
    public Text awardTxt;
    private Image img;
    private FBLoginManager loginManager;
    public HomeController homeController;

    void Awake()
    {
        // Cleared in OnDestroy so the static reference does not outlive the button.
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    protected override void Start()
    {
        base.Start();
        loginManager = gameObject.AddComponent<FBLoginManager>();
        img = GetComponent<Image>();
        refreshUI();
    }

    public void refreshUI()
    {
        award.SetActive(!FBLoginManager.isFBSync());
        awardTxt.text = CombineDataUtils.getSettingsGlobal().binding + string.Empty;
        setStatus();
    }

    void Update()
    {

    }

    private void onSyncFinish()
    {
        // The badge is re-read from the sync state rather than forced off, and the home challenge
        // display is refreshed after the sync.
        award.SetActive(!FBLoginManager.isFBSync());
        homeController.refreshChallenge();
    }

    public override void OnButtonClick()
    {
        base.OnButtonClick();
        if (FBLoginManager.isBindFB())
        {
            DialogController.instance.ShowDialog(DialogType.FriendInvite, DialogShow.REPLACE_CURRENT, string.Empty);
        }
        else
        {
            loginManager.FBLogin(setStatus, onSyncFinish, FBLoginManager.FROM_HOME);
        }
    }

    private void setStatus()
    {
        // Unlike the other Facebook buttons, the normal sprite here means bound, and the invite
        // reward tip shows only in that case.
        if (FBLoginManager.isBindFB())
        {
            img.sprite = normal;
            inviteRewardTip.SetActive(true);
        }
        else
        {
            img.sprite = login;
            inviteRewardTip.SetActive(false);
        }
    }

    public Sprite GetSpriteNormal()
    {
        return normal;
    }

    public void SetSpriteNormal(Sprite sprite)
    {
        normal = sprite;
    }

    public Sprite GetSpriteOn()
    {
        return login;
    }

    public void SetSpriteOn(Sprite sprite)
    {
        login = sprite;
    }

    public void RefreshState()
    {
        setStatus();
    }
}
