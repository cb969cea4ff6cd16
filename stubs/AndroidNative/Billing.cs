// Stand-in for the Android plugin's in-app billing (not the plugin, no store behind it): the store
// loads and answers, and nothing is ever bought. A purchase is refused.
using System;
using System.Collections.Generic;

public class BillingResult
{
    public readonly bool isSuccess;

    public BillingResult(bool isSuccess) => this.isSuccess = isSuccess;
}

public class AndroidInventory
{
    public bool IsProductPurchased(string productId) => false;
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
    public static Action<BillingResult> ActionBillingSetupFinished;
    public static Action<BillingResult> ActionRetrieveProducsFinished;
    public static Action<BillingResult> ActionProductPurchased;
    public static Action<BillingResult> ActionProductConsumed;

    public readonly List<string> products = new List<string>();
    public readonly AndroidInventory inventory = new AndroidInventory();

    public void AddProduct(string productId) => products.Add(productId);

    public void loadStore() => ActionBillingSetupFinished?.Invoke(new BillingResult(true));

    public void retrieveProducDetails() => ActionRetrieveProducsFinished?.Invoke(new BillingResult(true));

    public void purchase(string productId)
    {
        Console.WriteLine("store: purchase of " + productId + " refused");
        ActionProductPurchased?.Invoke(new BillingResult(false));
    }
}
