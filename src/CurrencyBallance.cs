using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ruby balance shown at the top. currentGameObject is where the rubies of the next credit
/// fly from (a shop item, or an inbox message with the default ruby image); the label follows
/// the balance.
/// </summary>
public class CurrencyBallance : MonoBehaviour
{
    private static CurrencyBallance _instance;
    public static CurrencyBallance instance { get { return Singleton.Get(ref _instance); } }

    public Text balanceText;
    public GameObject currentGameObject;
    public bool useDefaultRubbyImg;

    void Awake()
    {
        _instance = this;
        if (balanceText == null) balanceText = GetComponentInChildren<Text>(true);
    }

    public void setCurrentShopItem(GameObject item)
    {
        currentGameObject = item;
        useDefaultRubbyImg = item == null;
    }

    void Update()
    {
        if (balanceText != null) balanceText.text = CurrencyController.GetBalance().ToString();
    }
}
