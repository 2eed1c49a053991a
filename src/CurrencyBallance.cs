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
    private int shownBalance = int.MinValue;

    void Awake()
    {
        _instance = this;
        if (balanceText == null) balanceText = GetComponentInChildren<Text>(true);
    }

    void Start()
    {
        UpdateBalance();
    }

    public void setCurrentShopItem(GameObject item)
    {
        currentGameObject = item;
        useDefaultRubbyImg = item == null;
    }

    void Update()
    {
        UpdateBalance();
    }

    public void UpdateBalance()
    {
        int balance = CurrencyController.GetBalance();
        if (balance == shownBalance) return;
        shownBalance = balance;
        if (balanceText != null) balanceText.text = balance.ToString();
    }
}
