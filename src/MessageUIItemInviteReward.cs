/*
 * Shows an invite-reward inbox message and, on click, credits the rubies in its parameters, then
 * deletes the message and destroys this item before the controller refreshes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageUIItemInviteReward : MessageUIItem
{
	public Text content;

    public override void updateUI(MessageManager.Message msg)
    {
        content.text = msg.content;
    }

    public override void onMessageclick(MessageManager.Message msg)
    {
        if (controller != null)
        {
            controller.showTopRubby();
        }

        string rubby = msg.getParams()["rubies"];

        // The shared CurrencyBallance fields are set before CreditBalance runs, so they are
        // already in place during the credit.
        CurrencyBallance.instance.currentGameObject = this.gameObject;
        CurrencyBallance.instance.useDefaultRubbyImg = true;
        
        int iRewardRubby = int.Parse(rubby);
        CurrencyController.CreditBalance(iRewardRubby, StatisticsUtil.GOLD_INCREASE_INBOX_INVITE_FIREND);

        MessageManager.deleteMessage(msg);
        DestroyObject(gameObject);

        if (controller != null)
        {
            controller.refreshUI();
        }
    }

}
