/*
 * Connects the game to Unity IAP. On Start it registers the configured product ids as consumable
 * or non-consumable and starts initialization, keeping the returned controller and extension
 * provider in static fields. BuyProductID opens a loading overlay and starts an asynchronous
 * purchase. The store answers through ProcessPurchase or OnPurchaseFailed, which close the
 * overlay. ProcessPurchase validates the receipt on the device, then either grants the purchase
 * through RewardMN and logs it, or reports it through Firebase and GameMN.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing.Security;
using UnityEngine.Analytics;

public class InAppPurchase : MonoBehaviour, IStoreListener {
	
	/// <summary>
	/// Static, so every instance shares one store connection; both fields must be non-null before a
	/// purchase or restore proceeds.
	/// </summary>
	private static IStoreController storeController;
	private static IExtensionProvider extensionProvider;
	public List<string> _productConsume = new List<string>();
	public List<string> _productNonConsume = new List<string>();

	public List<string> _productConsumeiOS = new List<string>();
	public List<string> _productNonConsumeiOS = new List<string>();

	/// <summary>
	/// RestorePurchase sets this to true and BuyProductID sets it to false, so it tells which of
	/// the two started the latest store flow.
	/// </summary>
	public bool restoreChk = false;

	private string _productID;

	private void Awake()
    {
		GameData.Instance._inappPurchaseMN = this;
	}
	
	void Start()
	{
		InitializePurchasing();
	}

	private bool IsInitialized()
	{
		return storeController != null && extensionProvider != null;
	}
	
	public void InitializePurchasing()
	{		
		// Once the static controller exists, a repeat call or a second instance does not
		// initialize again.
		if (IsInitialized())
		{
			return;
		}

		var module = StandardPurchasingModule.Instance ();
		var builder = ConfigurationBuilder.Instance (module);
		
		for(int i =0; i < _productConsume.Count; i++){
			builder.AddProduct (_productConsume[i], ProductType.Consumable, new IDs{ { _productConsume[i], "GooglePlay" },});
		}
		
		for(int i =0; i < _productNonConsume.Count; i++){
			builder.AddProduct (_productNonConsume[i], ProductType.NonConsumable, new IDs{ { _productNonConsume[i], "GooglePlay" }, });
		}

		// Initialization is asynchronous: purchases fail with "Not initialized" until
		// OnInitialized has stored the controller.
		UnityPurchasing.Initialize (this, builder);
	}
	
	/// <summary>
	/// When none is true, num indexes _productNonConsume, otherwise _productConsume. num must be in
	/// range because the lookup runs before the try block. The result arrives later, through
	/// ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	public void BuyProductID(int num, bool none = false)
	{		
		restoreChk = false;
		string productId = string.Empty;
		if(!none) {
			productId = _productConsume[num];
		} else {
			productId = _productNonConsume[num];
		}

		_productID = productId;

		Debug.Log("Purchasing... : " + productId);
		// The overlay stays open while the store runs; each failure branch below closes it because
		// no store callback will follow.
		GameData.Instance.UIMN.OpenLoading(true);

		try
		{
			if (IsInitialized())
			{
				Product product = storeController.products.WithID(productId);

				// WithID gives null for an id not added in InitializePurchasing.
				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					storeController.InitiatePurchase(product);
				}
				else
				{
					GameData.Instance.UIMN.OpenLoading(false);
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				GameData.Instance.UIMN.OpenLoading(false);
				Debug.Log("BuyProductID FAIL. Not initialized.");
			}
		}
		catch (Exception e)
		{
			GameData.Instance.UIMN.OpenLoading(false);
			Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}
	
	public void RestorePurchase()
	{
		GameData.Instance.UIMN.OpenLoading(true);
		
		restoreChk = true;

		if (!IsInitialized())
		{
			GameData.Instance.UIMN.OpenLoading(false);
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Only iPhone and macOS players use the Apple restore extension; every other platform just
		// closes the overlay and logs.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
			var apple = extensionProvider.GetExtension<IAppleExtensions>();
			// The callback closes the overlay, calls RewardMN.GetRemoveAdsDone, shows a localized
			// toast and logs the bool result; restored transactions themselves come through
			// ProcessPurchase.
			apple.RestoreTransactions((result) => {
				GameData.Instance.UIMN.OpenLoading(false);
					Debug.Log("구매 복원 성공");

				GameData.Instance.RewardMN.GetRemoveAdsDone();
				string dir = Localization.Get("UI247");
				GameData.Instance.UIMN.OpenToast(dir);

					Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			GameData.Instance.UIMN.OpenLoading(false);
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController sc, IExtensionProvider ep)
	{
		Debug.Log("OnInitialized : PASS");

		storeController = sc;
		extensionProvider = ep;
	}

	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
	}

	/// <summary>
	/// When validation passes, this calls RewardMN.PurchaseCallBack and LogData. When it fails, it
	/// uploads a purchase log with the success flag false and calls UpdateCrackUser and
	/// ShowCrackUser. Both paths return Complete, so the store treats the transaction as finished.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		GameData.Instance.UIMN.OpenLoading(false);

		bool chkReceipt = true;
		bool ADJCheck = false;

		// Validate checks the receipt against the key data in GooglePlayTangle and AppleTangle
		// plus the app identifier, and throws IAPSecurityException when it does not pass.
		var validator = new CrossPlatformValidator(GooglePlayTangle.Data(),
											AppleTangle.Data(), Application.identifier);
		try
		{
			var result = validator.Validate(args.purchasedProduct.receipt);

			// For informational purposes, we list the receipt(s)
				Debug.Log("Receipt is valid. Contents:");
			foreach (IPurchaseReceipt productReceipt in result)
			{
				GooglePlayReceipt google = productReceipt as GooglePlayReceipt;
				if (null != google)
				{
						Debug.Log(google.purchaseState);
						Debug.Log(google.purchaseToken);
						Debug.Log(google.transactionID);
				}

				AppleInAppPurchaseReceipt apple = productReceipt as AppleInAppPurchaseReceipt;
				if (null != apple)
				{
						Debug.Log(apple.originalTransactionIdentifier);
						Debug.Log(apple.cancellationDate);
						Debug.Log(apple.quantity);
						Debug.Log(apple.transactionID);
				}
			}
		}
		catch (IAPSecurityException)
		{
				Debug.Log("Invalid receipt, not unlocking content");
			chkReceipt = false;
		}

		if(chkReceipt) {
				Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

			GameData.Instance.RewardMN.PurchaseCallBack();
			
			if(!ADJCheck) {
				LogData(args);
			}

			return PurchaseProcessingResult.Complete;
		} else {
				Debug.Log("크랙 유저입니다.");

            GameData.Instance._firebaseMN.UploadPurchaseLog(false, string.Empty, args.purchasedProduct.definition.id.ToString(), args.purchasedProduct.transactionID);
            GameData.Instance.GameMN.UpdateCrackUser();
            GameData.Instance.GameMN.ShowCrackUser();

            return PurchaseProcessingResult.Complete;
		}
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log("구매 실패");

		GameData.Instance.UIMN.OpenLoading(false);

		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
	
	/// <summary>
	/// Maps the product id to a fixed USD price for Unity Analytics and the Firebase log. For
	/// example, "dia2" sends 10.99 and uploads "10.99". An id missing from the switch sends no
	/// Analytics transaction and uploads the log with an empty price.
	/// </summary>
	public void LogData(PurchaseEventArgs args) {
		GameData.Instance._firebaseMN.UploadUserData();

		string price = string.Empty;

		Debug.Log("유니티 애널리틱스에 로그를 남깁니다..");

		switch(args.purchasedProduct.definition.id) {
			case "dia1":
				Analytics.Transaction(args.purchasedProduct.definition.id, 4.99m, "USD", args.purchasedProduct.receipt, null);
				price = "4.99";
				break;
				
			case "dia2":
				Analytics.Transaction(args.purchasedProduct.definition.id, 10.99m, "USD", args.purchasedProduct.receipt, null);
				price = "10.99";
				break;
				
			case "dia4":
				Analytics.Transaction(args.purchasedProduct.definition.id, 49.99m, "USD", args.purchasedProduct.receipt, null);
				price = "49.99";
				break;
				
			case "special_a":
				Analytics.Transaction(args.purchasedProduct.definition.id, 10.99m, "USD", args.purchasedProduct.receipt, null);
				price = "10.99";
				break;
				
			case "special_s":
				Analytics.Transaction(args.purchasedProduct.definition.id, 29.99m, "USD", args.purchasedProduct.receipt, null);
				price = "29.99";
				break;
				
			case "removeads":
				Analytics.Transaction(args.purchasedProduct.definition.id, 1.99m, "USD", args.purchasedProduct.receipt, null);
				price = "1.99";
				break;
		}

		GameData.Instance._firebaseMN.UploadPurchaseLog(true, price, args.purchasedProduct.definition.id.ToString(), args.purchasedProduct.transactionID);
	}
}
