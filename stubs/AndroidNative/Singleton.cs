// Stand-in for the Android plugin's singleton base (not the plugin): one instance a type.
public class SA_Singleton<T> where T : new()
{
    private static T instance;

    public static T Instance => instance == null ? (instance = new T()) : instance;

    internal static void Forget() => instance = default(T);
}

/// <summary>Clears the plugin stand-ins' state, as a fresh start of the app would.</summary>
public static class AndroidNativeState
{
    public static void Reset()
    {
        SA_Singleton<AndroidInAppPurchaseManager>.Forget();
        SA_Singleton<AndroidAdMobController>.Forget();
        SA_Singleton<GooglePlayConnection>.Forget();
        SA_Singleton<GooglePlayManager>.Forget();
        AndroidInAppPurchaseManager.ActionBillingSetupFinished = null;
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished = null;
        AndroidInAppPurchaseManager.ActionProductPurchased = null;
        AndroidInAppPurchaseManager.ActionProductConsumed = null;
        GooglePlayConnection.ActionConnectionResultReceived = null;
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        GooglePlayManager.ActionAchievementUpdated = null;
    }
}
