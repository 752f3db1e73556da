using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;
using Unibill;

public class ShopManager : MonoBehaviour {

	public GameObject profileNameTab;
	public GameObject profileSkinTab;
	public ParticleSystem boughtParticles;
	public ScrollRect profileScrollRect;
	public ScrollRect shopScrollRect;
	public GameObject profile;
	public GameObject shop;
	public GameObject loadingscreen;
	public Text[] prices;
	public Text[] names;
	public Text[] purchasedText;

	public Button shopButton;

	public string itemsidbase = "com.quarora.bowhunt.pack";


	private bool runAnim;
	private float timer;

	public void StartPurchase(int packid)
	{
		string purchaseableId = itemsidbase + packid.ToString ();


		
		if (Unibiller.GetPurchaseCount (purchaseableId) > 0) {

			profileNameTab.SetActive (false);
			profileSkinTab.SetActive (true);

			shop.SetActive (false);
			profile.SetActive (true);

			float scrollbarPosition = 0.0f;
			switch (packid - 1) {
				case 0: scrollbarPosition = 0.1280093f; break;
				case 1: scrollbarPosition = 0.2761357f; break;
				case 2: scrollbarPosition = 0.4289731f; break;
				case 3: scrollbarPosition = 0.5744092f; break;
				case 4: scrollbarPosition = 0.7246671f; break;
				case 5: scrollbarPosition = 0.8746025f; break;
				case 6: scrollbarPosition = 1.0f; break;
			}
			profileScrollRect.horizontalNormalizedPosition = scrollbarPosition;

		} else {
			loadingscreen.SetActive (true);
			Debug.Log ("BUY PACK: " + purchaseableId);
			Unibiller.initiatePurchase (purchaseableId);
		}

	}

	private void OnDestroy()
	{
		Unibiller.onBillerReady -= onBillerReady;
		Unibiller.onTransactionsRestored -= onTransactionsRestored;
		Unibiller.onPurchaseCompleteEvent -= onPurchased;
		Unibiller.onPurchaseDeferred -= onDeferred;
		Unibiller.onPurchaseFailed -= onFailed;
	}

	// Use this for initialization
	void Start () {

		Debug.Log ("uni set");

		Debug.Log ("uni init");

		Globals.unibillLoaded = true;
		// Assign event handlers.
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Unibiller.onPurchaseDeferred += onDeferred;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.Initialise();
	}

	public void RestoreTransactions () {
		loadingscreen.SetActive (true);
		Unibiller.restoreTransactions();
	}

	// Update is called once per frame
	void Update () {
		if (runAnim) {
			timer += Time.deltaTime;
			if (timer > 2) {
				runAnim = false;
				timer = 0;
				boughtParticles.Stop ();
			}
		}
	}

	// Handler for a BillerReady event.
	void onBillerReady(UnibillState state) {
		int i = 0;
		Debug.Log ("onBillerReady:" + state);
		if (state != UnibillState.CRITICAL_ERROR)
		{
			Debug.Log("Available items:");
			foreach (PurchasableItem item in Unibiller.AllPurchasableItems)
			{
				if (item.AvailableToPurchase)
				{
					Debug.Log(string.Join(" - ",
						new string[]{
							item.localizedTitle,
							item.localizedDescription,
							item.isoCurrencySymbol,
							item.priceInLocalCurrency.ToString(),
							item.localizedPriceString
					}));


				}

				if (Unibiller.GetPurchaseCount (item) == 0) {
					names[i].text = item.localizedTitle;
					prices [i].text = item.localizedPriceString;
				} else {
					names[i].text = string.Empty;
					prices [i].text = string.Empty;
					if (purchasedText [i] != null) {						
						purchasedText[i].gameObject.SetActive(true);
					}					
				}
				i++;
			}
		
		
		}	
		shopButton.interactable = true; 
	}	
		
	void onTransactionsRestored (bool success) {
		loadingscreen.SetActive (false);
		Debug.Log("Transactions restored.");		
	}

	// Handler for a pending transaction.
	void onDeferred(PurchasableItem e) {
		loadingscreen.SetActive (false);
		Debug.Log(string.Join(" - ", new string[]{"Transactions deferred.",}));		
		#if (UNITY_ANDROID || UNITY_IOS) && !UNITY_EDITOR
		Analytics.CustomEvent("inapp",new Dictionary<string, object>(){ { "id", e.Id }, { "event", "deferred" } });
		#endif
	}

	// Handler for a failed purchase.
	void onFailed(PurchaseFailedEvent e) {
		loadingscreen.SetActive (false);
		Debug.Log(string.Join(" - ", new string[]{"Transactions failed.",}));		
		#if (UNITY_ANDROID || UNITY_IOS) && !UNITY_EDITOR
		Analytics.CustomEvent("inapp",new Dictionary<string, object>(){ { "id", e.PurchasedItem.Id }, { "event", "failed" } });
		#endif
	}	

	// Handler for a succeessful purchase.
	void onPurchased (PurchaseEvent e) {
		loadingscreen.SetActive (false);
		Debug.Log ("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log ("Receipt: " + e.Receipt);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));
		int purchasedid = int.Parse (e.PurchasedItem.Id.Replace(itemsidbase,string.Empty));
		Debug.Log ("purchasedid: " + purchasedid);

		boughtParticles.Play ();
		runAnim = true;

		names[purchasedid-1].text = string.Empty;
		prices[purchasedid-1].text = string.Empty;
		purchasedText[purchasedid-1].gameObject.SetActive (true);

		DataManager.gameData.skinUnlocked[purchasedid * 3] = true;
		DataManager.gameData.skinUnlocked[purchasedid * 3 + 1] = true;
		DataManager.gameData.skinUnlocked[purchasedid * 3 + 2] = true;
		DataManager.Save ();

		#if (UNITY_ANDROID || UNITY_IOS) && !UNITY_EDITOR
		Analytics.CustomEvent("inapp",new Dictionary<string, object>(){ { "id" , e.PurchasedItem.Id }, { "event", "success" } });
		#endif


		admobScript.hideBanner ();
		canvasScaleForAdmob.setScale ();
	}
}
