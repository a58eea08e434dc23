/// <summary>
/// Wraps the CashType enum; its one value is Coins.
/// </summary>
public class Sucessfully
{
    public enum CashType
    {
        Coins
    }
}
