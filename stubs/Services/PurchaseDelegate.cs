// Stands in for the app store. It answers unpaid: no purchase goes through.
using System;

public class PurchaseDelegate
{
    public static readonly PurchaseDelegate Instance = new PurchaseDelegate();

    public void Purchase(string productId)
    {
        Console.WriteLine("[store] " + productId + ": not paid, the purchase did not go through");
    }
}
