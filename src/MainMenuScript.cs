/*
 * Runs the main menu: it shows or hides the help, exit and rate-us panels, opens store and mail
 * links, and handles the remove-ads purchase. A visit counter in PlayerPrefs decides when to show
 * the rating prompt. The isMainMenuEnable flag blocks the race and help buttons while a modal
 * panel is up. In-app billing events are subscribed in OnEnable and removed in OnDisable, and an
 * owned or newly bought remove-ads product stores a flag that later starts read before showing
 * ads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuScript : MonoBehaviour
{
	private GameObject helpScreen;

	private GameObject ExitDialog;

	/// <summary>
	/// False while ExitDialog or RateUs is showing; NoButtonUp, SendEmail and RateUsBtn set it back
	/// to true.
	/// </summary>
	private bool isMainMenuEnable;

	private GameObject RateUs;

	private void Start ()
	{
		helpScreen = GameObject.Find ("HelpScreen");
		helpScreen.SetActive (false);
		ExitDialog = GameObject.Find ("ExitDialog");
		RateUs = GameObject.Find ("RateUs");
		isMainMenuEnable = true;
		ExitDialog.SetActive (false);
		RateUs.SetActive (false);
		// Counts menu starts: a stored 6 becomes 7, 7 % 7 is 0, so RateUs shows on the 7th, 14th
		// and later multiples.
		int visitCount = PlayerPrefs.GetInt (AppConstants.RATING_DIALOG, 0);
		PlayerPrefs.SetInt (AppConstants.RATING_DIALOG, visitCount + 1);
		if ((PlayerPrefs.GetInt (AppConstants.RATING_DIALOG, 0) % 7) == 0) {
			RateUs.SetActive (true);
			isMainMenuEnable = false;
		}
		// The interstitial is skipped once remove_ads has stored the flag.
		if(!PlayerPrefsX.GetBool("unlock_remove_ads"))
		AdsHandler.Instance.ShowChartboost();
	}

	private void Update ()
	{
		// GetKey stays true while the key is held, so this repeats each frame, with the same
		// result.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
			ExitDialog.SetActive (true);
			isMainMenuEnable = false;
		}
	}
	public void RaceBtnUp ()
	{
		if (isMainMenuEnable) {
			Application.LoadLevel (1);
		}
		// The event is logged even when a modal panel blocked the load.
		AdsHandler.Instance.LogEventGoogleAnalytic("RaceButtonUp");
	}

	public void HelpBtnUp ()
	{
		if (isMainMenuEnable) {
			helpScreen.SetActive (true);
		}
	}

	public void HideHelpScreen ()
	{
		helpScreen.SetActive (false);
	}

	public void YesButtonUp ()
	{
		Application.Quit ();
	}
	public void NoButtonUp ()
	{
		ExitDialog.SetActive (false);
		isMainMenuEnable = true;
	}
	
	public void SendEmail ()
	{
		isMainMenuEnable = true;
		RateUs.SetActive (false);
		var email = "feedback@studio.example";
		var subject = MyEscapeURL ("Feeback");
		var body = MyEscapeURL ("");
		Application.OpenURL ("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
	string MyEscapeURL (string url)
	{
		// EscapeURL turns spaces into '+', which mail clients keep literally; "a b" becomes "a+b",
		// then "a%20b".
		return WWW.EscapeURL (url).Replace ("+", "%20");
	}
	
	public void RateUsBtn ()
	{
		isMainMenuEnable = true;
		RateUs.SetActive (false);
		// Saves the current time in the device's culture format.
		PlayerPrefs.SetString ("RatingDate", DateTime.Now.ToString ());
		Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
	}

	void OnEnable() {
		Debug.Log ("OnEnable called..!");
		GoogleIAB.init("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
		// Asks for the owned products; the result arrives through queryInventorySucceededEvent
		// below.
		GoogleIAB.queryInventory(AppConstants.productList); //get android purchase details
		
		// Listen to all events
		GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;

		GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
	}
	
	
	/// <summary>
	/// The manager's events are static, so without removal they would keep calling this menu's
	/// handlers after it is gone.
	/// </summary>
	void OnDisable() {
		Debug.Log ("OnDisable called..!");
		// Remove all event handlers
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	
	void billingSupportedEvent() {
		Debug.Log("**** billingSupportedEvent******");
	}
	
	
	void billingNotSupportedEvent( string error ) {
		Debug.Log("**** billingNotSupportedEvent**** " + error );
	}
	
	
	/// <summary>
	/// Every owned item whose id is unlock_remove_ads re-applies remove_ads, so an earlier purchase
	/// takes effect on each enable.
	/// </summary>
	void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus ) {
		Debug.Log( string.Format( "**** queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
		for(int i=0;i<purchases.Count;i++){
			Debug.Log("Sku name-->"+skus[i].productId);
			if(purchases[i].productId.Equals("unlock_remove_ads")){
				remove_ads();
			}
		}
	}
	
	
	void queryInventoryFailedEvent( string error ) {
		Debug.Log("**** queryInventoryFailedEvent: " + error );
	}


	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature ) {
		Debug.Log("**** purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}


	/// <summary>
	/// Only the remove-ads product has an effect; other successful purchases are ignored.
	/// </summary>
	void purchaseSucceededEvent( GooglePurchase purchase ) {
		if(purchase.productId.Equals("unlock_remove_ads")){
			
			remove_ads();
		}
	}
	
	
	void purchaseFailedEvent( string error ) {
		Debug.Log("**** purchaseFailedEvent: " + error );
	}
	
	
	
	
	
	void consumePurchaseSucceededEvent( GooglePurchase purchase ) {
		Debug.Log("**** consumePurchaseSucceededEvent: " + purchase );
	}



	void consumePurchaseFailedEvent( string error ) {
		Debug.Log("**** consumePurchaseFailedEvent: " + error );
	}

	public void RemoveAdsUp ()
	{

		// The outcome comes back through purchaseSucceededEvent or purchaseFailedEvent.
		GoogleIAB.purchaseProduct( "unlock_remove_ads" );


	}

	/// <summary>
	/// Stores the flag that Start checks before showing ads, then hides the AdMob banner now.
	/// </summary>
	public void remove_ads(){
		
		
		PlayerPrefsX.SetBool("unlock_remove_ads",true);
		AdsHandler.Instance.hideAdMob();
		
		
		
	}
}
