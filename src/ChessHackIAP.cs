/*
 * Tracks whether one in-app product has been bought, using a three-state flag that stays UNKNOWN
 * until the store answers. LoadGameStore must run first: it sets the product id, registers it,
 * hooks the billing events and starts the store connection. When setup succeeds, product details
 * are requested and the returned inventory sets PURCHASED or NOT_PURCHASED. A purchase event also
 * updates the flag, reaching it through GameManager.ins.iap because that handler is static.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChessHackIAP : MonoBehaviour {
	public enum Bought { UNKNOWN, PURCHASED, NOT_PURCHASED };

	Bought poductOnePurchased = Bought.UNKNOWN;
	public string PRODUCT_ONE_ID;

	/// <summary>
	/// UNKNOWN and NOT_PURCHASED both return false, so callers treat an unanswered store as not
	/// bought.
	/// </summary>
	public bool IsBought()
	{
		return poductOnePurchased == Bought.PURCHASED;
	}

	public void LoadGameStore()
	{
		PRODUCT_ONE_ID = "no_ads_1";

		SA_Singleton<AndroidInAppPurchaseManager>.Instance.AddProduct(PRODUCT_ONE_ID);
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		SA_Singleton<AndroidInAppPurchaseManager>.Instance.loadStore();
	}

	private void OnBillingConnected(BillingResult result) {
		if(result.isSuccess) {
			// The retrieval handler is only attached after a successful connection, so a failed
			// setup leaves the flag at UNKNOWN.
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinished;
			SA_Singleton<AndroidInAppPurchaseManager>.Instance.retrieveProducDetails();
		} else {
		}
	}
	
	private void OnRetrieveProductsFinished(BillingResult result) {

		if(result.isSuccess) {
			if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.inventory.IsProductPurchased (PRODUCT_ONE_ID)) {
				poductOnePurchased = Bought.PURCHASED;
			}
			else {
				poductOnePurchased = Bought.NOT_PURCHASED;
			}
		} else {
		}
	}

	private static void OnProductPurchased(BillingResult result) {

		if(result.isSuccess) {
			GameManager.ins.iap.poductOnePurchased = Bought.PURCHASED;
		} else {
			GameManager.ins.iap.poductOnePurchased = Bought.NOT_PURCHASED;
		}
	}

	private static void OnProductConsumed(BillingResult result) {

		if(result.isSuccess) {
		} else {
		}
	}
}
