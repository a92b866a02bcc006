/*
 * Handles the two non-consumable purchases, unlock_guns and unlock_levels, through Unity IAP with
 * Google Play product IDs. Start registers the products and begins initialization; OnInitialized
 * stores the controller that the click handlers and isIndianUser need. A completed purchase is
 * applied straight away if its screen is loaded, otherwise it is saved as a preference flag for
 * that screen to read later.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using TPSShooter;
using System;

public class MyIAPManager : MonoBehaviour , IStoreListener {

	IStoreController controller;
	IExtensionProvider extensions;

    private PrefsStateSaver prefsStateSaver;

	 public void Start() {

        prefsStateSaver = new PrefsStateSaver();
        
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());

		builder.AddProduct("unlock_guns",ProductType.NonConsumable,new IDs {{"iap_unlock_all_guns",GooglePlay.Name}});
		builder.AddProduct ("unlock_levels", ProductType.NonConsumable, new IDs {{"iap_unlock_all_levels",GooglePlay.Name}});

		Debug.Log ("iap init started");
		UnityPurchasing.Initialize(this,builder);
	
	}

	/// <summary>
	/// Until this runs, controller is null, so purchase buttons and isIndianUser depend on
	/// initialization having finished.
	/// </summary>
	public void OnInitialized(IStoreController controller ,IExtensionProvider extensions){
		this.controller = controller;
		this.extensions = extensions;
		Debug.Log ("iap init success");
	}

	public void OnInitializeFailed (InitializationFailureReason error){
		Debug.Log ("iap init failed");
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e){
		if (String.Equals (e.purchasedProduct.definition.id , "unlock_guns", StringComparison.Ordinal)) {
			print ("UNLOCK GUNS  PURCHASED!");

            PluginManagerBase.Instance.SaveEventUnlockAllGunsPurchased();

            // If the weapon preview screen is loaded, it does the unlocking itself; otherwise only
            // the saved flag is set.
            ChooseWeaponPreview chooseWeaponPreview = FindObjectOfType<ChooseWeaponPreview>();
            if (chooseWeaponPreview != null)
            {
                chooseWeaponPreview.UnlockAllGuns();
            }
            else
            {
                prefsStateSaver.SetUnlockGunsPurchase("true");
            }
		}
		if (String.Equals (e.purchasedProduct.definition.id , "unlock_levels", StringComparison.Ordinal)) {
			print ("UNLOCK LEVELS  PURCHASED!");

            PluginManagerBase.Instance.SaveEventUnlockAllLevelsPurchased();

            // LevelManager.Start reads the saved flag, so the unlock also takes effect the next
            // time the level menu opens.
            LevelManager levelManager = FindObjectOfType<LevelManager>();
            if (levelManager != null)
            {
                levelManager.UnlockAllLevels();
            }
            else
            {
                prefsStateSaver.SetUnlockLevelsPurchase("true");
            }
		}
		// Returning Complete tells the store the purchase is done, so it is not sent to
		// ProcessPurchase again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product i , PurchaseFailureReason p){
		Debug.Log ("iap purchase failed");
	}

	public void OnUnlockGunsClicked() {	
		controller.InitiatePurchase ("unlock_guns");
	}

	public void OnUnlockLevelsClicked() {	
		controller.InitiatePurchase ("unlock_levels");
	}

	public bool isIndianUser(){	
        // Checks the store currency of unlock_guns, after trimming it and converting it to upper
        // case, against the ISO code INR.
        return controller.products.WithID("unlock_guns").metadata.isoCurrencyCode.Trim().ToUpper().Equals("INR");
	}
}
