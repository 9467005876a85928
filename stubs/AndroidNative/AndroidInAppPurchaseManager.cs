// Plain stand-in for the Android native plug-in (ads, billing, social); no real service is reached.
using System.Collections.Generic;

/// <summary>
/// A bought product; callers read nothing but which product it is.
/// </summary>
public class GooglePurchaseTemplate {
	public string SKU;
	public GooglePurchaseTemplate(string sku){ SKU = sku; }
}

/// <summary>
/// Answer of a billing request: response 0 is success, as in Google Play billing.
/// </summary>
public class BillingResult {
	public const int RESULT_OK = 0;
	public const int RESULT_USER_CANCELED = 1;
	public const int RESULT_ITEM_NOT_OWNED = 8;

	private int m_Response;	public int response{get{return m_Response;}}
	private string m_Message;	public string message{get{return m_Message;}}
	private GooglePurchaseTemplate m_Purchase;	public GooglePurchaseTemplate purchase{get{return m_Purchase;}}
	public bool isSuccess{get{return m_Response == RESULT_OK;}}

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null){
		m_Response = response;
		m_Message = message;
		m_Purchase = purchase;
	}
}

/// <summary>
/// Nothing is bought unless a test marks it.
/// </summary>
public class AndroidInventory {
	private HashSet<string> m_Purchased = new HashSet<string>();

	public bool IsProductPurchased(string SKU){ return SKU != null && m_Purchased.Contains(SKU); }

	/// <summary>
	/// For tests only: makes the product count as bought.
	/// </summary>
	public void MarkPurchased(string sku){ m_Purchased.Add(sku); }

	internal void Remove(string sku){ m_Purchased.Remove(sku); }
}

/// <summary>
/// Billing that answers unpaid: setup and product retrieval succeed, a purchase fails unless the
/// inventory was marked by a test. Every answer is dispatched at once.
/// </summary>
public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager> {
	private AndroidInventory m_Inventory = new AndroidInventory();	public AndroidInventory inventory{get{return m_Inventory;}}

	public void loadStore(){
		dispatch("on_billing_setup_finished", new BillingResult(BillingResult.RESULT_OK, "Billing set up"));
	}

	public void retrieveProducDetails(){
		dispatch("on_retrieve_produc_finished", new BillingResult(BillingResult.RESULT_OK, "Products retrieved"));
	}

	public void purchase(string SKU){
		if(m_Inventory.IsProductPurchased(SKU))
			dispatch("on_product_purchased", new BillingResult(BillingResult.RESULT_OK, "Purchased", new GooglePurchaseTemplate(SKU)));
		else
			dispatch("on_product_purchased", new BillingResult(BillingResult.RESULT_USER_CANCELED, "Not paid"));
	}

	/// <summary>
	/// A bought product is consumed (no longer bought); anything else fails as not owned.
	/// </summary>
	public void consume(string SKU){
		if(m_Inventory.IsProductPurchased(SKU)){
			m_Inventory.Remove(SKU);
			dispatch("on_product_consumed", new BillingResult(BillingResult.RESULT_OK, "Consumed", new GooglePurchaseTemplate(SKU)));
		}
		else
			dispatch("on_product_consumed", new BillingResult(BillingResult.RESULT_ITEM_NOT_OWNED, "Not owned"));
	}
}
