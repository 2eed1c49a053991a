/// <summary>
/// Keeps the ruby balance as one integer in CPlayerPrefs; both credit methods add the given value,
/// and a negative value lowers the balance.
/// </summary>
public static class CurrencyController
{
    const string KEY = "ruby_balance";

    public static int GetBalance()
    {
        return CPlayerPrefs.GetInt(KEY, 0);
    }

    public static void CreditBalance(int value, string source)
    {
        CPlayerPrefs.SetInt(KEY, GetBalance() + value);
    }

    public static void addBalance(int value, string source)
    {
        CreditBalance(value, source);
    }
}
