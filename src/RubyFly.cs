/*
 * When the flying ruby lands, OnGoldMoveComplete credits the amount, plays a sound, spawns an
 * optional cheer effect at its position and shrinks itself to nothing. One second later, both the
 * effect and this object are destroyed.
 */
using UnityEngine;

public class RubyFly : MonoBehaviour
{
    public GameObject cheer;

    public void OnGoldMoveComplete(int amount, string reason)
    {
        CurrencyController.CreditBalance(amount, reason);
        Sound.instance.Play(Sound.Others.AddGold);
        Debug.Log("Ruby fly: +" + amount + " (" + reason + ")");
        GameObject effect = null;
        if (cheer != null)
        {
            effect = Instantiate(cheer);
            effect.transform.position = transform.position;
            effect.SetActive(true);
        }
        transform.localScale = Vector3.zero;
        Timer.Schedule(this, 1f, () =>
        {
            if (effect != null) Destroy(effect);
            Destroy(gameObject);
        });
    }
}
