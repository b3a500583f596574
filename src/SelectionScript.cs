/*
 * Runs a two-step selection screen: the player first picks one of three cars, with cars 2 and 3
 * locked until their purchase flag is stored in PlayerPrefs, then one of two tracks. A single
 * counter holds the shown car and is reused as the track index after NextButtonUp. Button handlers
 * only change counter, islocked and isVehicleSelected, and Update redraws the arrows, lock sprite
 * and Next, Buy and Play buttons from that state every frame. Google Play billing events,
 * subscribed in OnEnable, write the unlock flags, and the chosen car and track go to GameManager
 * before scene 2 loads.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectionScript : MonoBehaviour {

    /// <summary>
    /// Looked up by name in Start; GameObject.Find only returns active objects, so each must be
    /// active in the scene when Start runs.
    /// </summary>
    GameObject car_1, car_2, car_3, BKBtn, FRBtn, lockSprite, progressDialog;
    /// <summary>
    /// True while the shown car lacks its stored unlock flag; Update turns it into the lock sprite
    /// and Buy button.
    /// </summary>
    bool islocked;
    /// <summary>
    /// Set by NextButtonUp and kept until the scene reloads; it switches Update from car selection
    /// to track selection.
    /// </summary>
    bool isVehicleSelected;
    /// <summary>
    /// Shown car (1 to 3) during car selection, then the track (1 or 2) after NextButtonUp resets
    /// it to 1.
    /// </summary>
    int counter;
    GameObject playBtn, NextBtn, buyBtn, VehicleSelection,TrackSelection, BKCar, FRCar, UnlockText;

    GameObject track1Overlap, track2Overlap;
	// Use this for initialization
	void Start () {
        // Reset to car_1 and track_1
        counter = 1;
        // GameManager is a plain singleton that outlives scene loads, so values left from an
        // earlier visit are cleared here.
        GameManager.Instance.selectedCar = 1;
        GameManager.Instance.selectedTrack = 1;

        car_1 = GameObject.Find("Car_1");
        car_2 = GameObject.Find("Car_2");
        car_3 = GameObject.Find("Car_3");

        BKCar = GameObject.Find("BKCar");
        FRCar = GameObject.Find("FRCar");

        VehicleSelection = GameObject.Find("VehicleSelection");
        TrackSelection = GameObject.Find("TrackSelection");
        progressDialog = GameObject.Find("ProgressDialog");

        BKBtn = GameObject.Find("BKCar");
        FRBtn = GameObject.Find("FrCar");
        lockSprite = GameObject.Find("Locked");
        NextBtn = GameObject.Find("Next");
        playBtn = GameObject.Find("Play");
        buyBtn = GameObject.Find("StoreBtn");

        UnlockText = GameObject.Find("UnlockText");

        track1Overlap = GameObject.Find("Track1Overlap");
        track2Overlap = GameObject.Find("Track2Overlap");

        //Sets the the initial variable values
        car_2.SetActive(false);
        car_3.SetActive(false);
        lockSprite.SetActive(false);
        buyBtn.SetActive(false);
        isVehicleSelected = false;

        track1Overlap.SetActive(false);
        track2Overlap.SetActive(false);

        progressDialog.SetActive(false);
        playBtn.SetActive(false);
        // Hidden only after every Find has run, since Find could not locate it once inactive;
        // Update shows it again after a car is chosen.
        TrackSelection.SetActive(false);
        // Re-arms the Escape guard in Update, which may still be true from the last scene change.
        GameManager.Instance.isNextLevelLoaded = false;


        Debug.Log("Car_1 "+PlayerPrefsX.GetBool("tr_marshcar"));
        Debug.Log("Car_2 "+PlayerPrefsX.GetBool("tr_hummercar"));

        // GetBool without a default compares GetInt to 1, and GetInt gives 0 for a missing key, so
        // ads show until the remove-ads flag is stored as true.
        if (!PlayerPrefsX.GetBool("unlock_remove_ads"))
        {
            AdsHandler.Instance.InitializeAdmobInterstitial();
            AdsHandler.Instance.ShowAdmobInterstitial();
        }
	}

    public void CarButtonUp()
    {
        Debug.Log("Car is clicked !");
    }

    /// <summary>
    /// Steps counter down by one, never below 1, activates only the matching car and recomputes
    /// islocked from that car's stored flag; e.g. counter 3 to 2 shows car_2, locked unless
    /// tr_marshcar is stored true.
    /// </summary>
    public void BKBtnUp()
    {

        //Mov Right if possible
        if (counter > 1)
        {
            counter--;
            if (counter == 1)
            {

                car_1.SetActive(true);
                car_2.SetActive(false);
                car_3.SetActive(false);
                islocked = false;
            }
            else if (counter == 2)
            {
                car_1.SetActive(false);
                car_2.SetActive(true);
                car_3.SetActive(false);
                
                if (PlayerPrefsX.GetBool("tr_marshcar"))
                {
                    islocked = false;
                }
                else
                {
                    islocked = true;
                }
            }
            else if(counter == 3)
            {

                car_1.SetActive(false);
                car_2.SetActive(false);
                car_3.SetActive(true);


                if (PlayerPrefsX.GetBool("tr_hummercar"))
                {
                    islocked = false;
                }
                else
                {
                    islocked = true;
                }
  
            }
        }
       
    }

    /// <summary>
    /// Mirror of BKBtnUp: steps counter up by one, never above 3, with the same per-car visibility
    /// and lock rules.
    /// </summary>
    public void FRBtnUp()
    {

        // Move left if possible

        Debug.Log("Counter "+counter);
        if (counter < 3)
        {
            counter++;
            if (counter == 1)
            {
                car_1.SetActive(true);
                car_2.SetActive(false);
                car_3.SetActive(false);
                islocked = false;
            }
            else if (counter == 2)
            {
                car_1.SetActive(false);
                car_2.SetActive(true);
                car_3.SetActive(false);
               
                if (PlayerPrefsX.GetBool("tr_marshcar"))
                {
                    islocked = false;
                }
                else
                {
                    islocked = true;
                }
            }
            else if (counter == 3)
            {
                car_1.SetActive(false);
                car_2.SetActive(false);
                car_3.SetActive(true);
                
                if (PlayerPrefsX.GetBool("tr_hummercar"))
                {
                    islocked = false;
                }
                else
                {
                    islocked = true;
                }
            }
        }
    }
    // Update is called once per frame
    void Update()
    {

        // For visibility
        if (counter < 2)
        {
            // Back arrow is hidden at counter 1 and forward arrow at 3, matching the 1 to 3 range
            // BKBtnUp and FRBtnUp keep.
            BKCar.SetActive(false);
        }
        else
        {
            BKCar.SetActive(true);
        }
        if (counter > 2)
        {
            FRCar.SetActive(false);
        }
        else
        {
            FRCar.SetActive(true);
        }

        // Reapplied every frame once a car is chosen: Play and the track panel are shown and the
        // car panel hidden.
        if (isVehicleSelected)
        {
            playBtn.SetActive(true);
            NextBtn.SetActive(false);
            VehicleSelection.SetActive(false);
            TrackSelection.SetActive(true);
            buyBtn.SetActive(false);
        }

        // Runs after the block above and overrides its Next and Buy settings. Next is shown only
        // when unlocked, so islocked is false when NextButtonUp runs, and the track handlers do
        // not change it.
        if (islocked)
        {
            lockSprite.SetActive(true);
            UnlockText.SetActive(false);
            NextBtn.SetActive(false);
            buyBtn.SetActive(true);
        }
        else
        {
            lockSprite.SetActive(false);
            UnlockText.SetActive(true);
            NextBtn.SetActive(!isVehicleSelected);
            buyBtn.SetActive(false);
        }

        // The flag makes the return to scene 0 happen once, even though GetKey stays true on every
        // frame the key is held.
        if (Application.platform == RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && !GameManager.Instance.isNextLevelLoaded)
        {
            GameManager.Instance.isNextLevelLoaded = true;
            Application.LoadLevel(0);
        }

    }

    /// <summary>
    /// Here counter is the track index set by selectTrack1 or selectTrack2, or 1 from NextButtonUp;
    /// setting isNextLevelLoaded blocks the Escape handler while scene 2 loads.
    /// </summary>
    public void PlayButtonUp()
    {
        GameManager.Instance.selectedTrack = counter;
        GameManager.Instance.isNextLevelLoaded = true;
        Debug.Log("Track selected ="+ GameManager.Instance.selectedTrack);

        AdsHandler.Instance.LogEventGoogleAnalytic("PlayButtonUp");
        progressDialog.SetActive(true);
        Application.LoadLevel(2);
    }

    /// <summary>
    /// Saves the shown car before counter is reset to 1 for track selection; Update swaps the
    /// panels on the next frame.
    /// </summary>
    public void NextButtonUp()
    {

        GameManager.Instance.selectedCar = counter;
        counter = 1;
        isVehicleSelected = true;
    }

    /// <summary>
    /// During track selection, reloading this scene reruns Start and returns to car selection;
    /// otherwise it goes back to scene 0.
    /// </summary>
    public void BackBtnUp()
    {
        if (isVehicleSelected)
        {
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            Application.LoadLevel(0);
        }
    }

    /// <summary>
    /// Only counters 2 and 3 have products; the unlock happens later, in purchaseSucceededEvent,
    /// not here.
    /// </summary>
    public void BuyBtnUp()
    {
        if (counter == 2)
        {
            GoogleIAB.purchaseProduct("tr_marshcar");
            AdsHandler.Instance.LogEventGoogleAnalytic("UnlockCar1BtnUp");
        }
        else if (counter == 3)
        {
            GoogleIAB.purchaseProduct("tr_hummercar");
            AdsHandler.Instance.LogEventGoogleAnalytic("UnlockCar2BtnUp");
        }
    }

    /// <summary>
    /// The track choice is only held in counter until PlayButtonUp copies it to GameManager.
    /// </summary>
    public void selectTrack1()
    {
        counter = 1;
        track1Overlap.SetActive(true);
        track2Overlap.SetActive(false);
    }
    public void selectTrack2()
    {
        counter = 2;
        track1Overlap.SetActive(false);
        track2Overlap.SetActive(true);
    }

    /// <summary>
    /// Starts billing, requests owned products and attaches handlers to GoogleIABManager's static
    /// events so their results reach this object.
    /// </summary>
    void OnEnable()
    {
        Debug.Log("OnEnable called..!");

        // Listen to all events for illustration purposes
        GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_KEY");

        GoogleIAB.queryInventory(AppConstants.productList);

        GoogleIABManager.billingSupportedEvent       += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent    += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent   += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent      += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent         += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent    += consumePurchaseFailedEvent;

    }

    /// <summary>
    /// The events are static, so handlers must be detached here or they would keep calling this
    /// object after it is disabled or destroyed.
    /// </summary>
    void OnDisable()
    {
        Debug.Log("OnDisable called..!");

        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent       -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent    -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent   -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent      -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent         -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent    -= consumePurchaseFailedEvent;
    }
    
    void billingSupportedEvent()
    {
        Debug.Log( "**** billingSupportedEvent******" );
    }


    void billingNotSupportedEvent( string error )
    {
        Debug.Log( "**** billingNotSupportedEvent**** " + error );
    }


    /// <summary>
    /// Re-applies unlocks for cars already bought, so their PlayerPrefs flags are set again even
    /// when missing locally; other product IDs, such as ad removal, are ignored here.
    /// </summary>
    void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
    {
        Debug.Log( string.Format( "**** queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );

        for (int i = 0; i < purchases.Count;i++){
            Debug.Log("Sku name-->"+skus[i].productId);
            if (purchases[i].productId.Equals("tr_marshcar"))
            {
                unlockCar_1();                
            }
            else if(purchases[i].productId.Equals("tr_hummercar")){
                unlockCar_2();
            }
        }

    }


    void queryInventoryFailedEvent( string error )
    {
        Debug.Log( "**** queryInventoryFailedEvent: " + error );
    }

    void purchaseCompleteAwaitingVerificationEvent(string purchaseData,string signature)
    {
        Debug.Log("**** purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: "+ signature);   
    }

    /// <summary>
    /// Maps the bought product ID to its car unlock; any other product is ignored.
    /// </summary>
    void purchaseSucceededEvent( GooglePurchase purchase )
    {
        if (purchase.productId.Equals("tr_marshcar"))
        {
            unlockCar_1();
        }
        else if (purchase.productId.Equals("tr_hummercar"))
        {
            unlockCar_2();
        }
    }


    void purchaseFailedEvent( string error )
    {
        Debug.Log( "**** purchaseFailedEvent: " + error );
    }


    void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
        Debug.Log( "**** consumePurchaseSucceededEvent: " + purchase );
    }


    void consumePurchaseFailedEvent( string error )
    {
        Debug.Log( "**** consumePurchaseFailedEvent: " + error );
    }

    /// <summary>
    /// Stores the flag BKBtnUp and FRBtnUp read, and clears islocked so the lock sprite and Buy
    /// button disappear on the next Update.
    /// </summary>
    public void unlockCar_1()
    {      
        PlayerPrefsX.SetBool("tr_marshcar", true);
        islocked = false;
    }

    public void unlockCar_2()
    {
        PlayerPrefsX.SetBool("tr_hummercar", true);
        islocked = false;
    }
}
