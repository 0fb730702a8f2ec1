/*
 * Wires the game to its store, messaging, push, deep-link and rewarded-video services from a
 * single persistent Unity object. Start registers the purchase, restore and incoming-bundle
 * callbacks, then fetches product details into virtualGoodsList. That cached list gates
 * PurchaseProduct and supplies prices for purchase logging. Items are granted only when a received
 * bundle message is acknowledged, not in the purchase callback itself. The video methods pause
 * music before showing an incentivized ad and report the outcome through the static
 * rewardVideoCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Muneris.Virtualgood;
using Muneris.Virtualitem;
using Muneris.Pushnotification;
using Muneris;
using Muneris.Appevent;
using Muneris.Messaging;
using Muneris.Member;
using Heyzap;

public class PluginWrapper : MonoBehaviour {

	//One-Signal app key
	private const string oneSignalAppKey = "YOUR_ONESIGNAL_APP_ID";
	//prefix of debug log
	private string debugLogPrefix = "[PluginWrapper]";

	/// <summary>
	/// Points at the most recent instance to run Awake; other scripts reach the wrapper through it.
	/// </summary>
	public static PluginWrapper Instance;

	//virtual goods
	private List<VirtualGood> virtualGoodsList = null;

	/// <summary>
	/// A value of -1 means SDK_INT has not been read yet; getAndroidOSVersion replaces it on first
	/// use.
	/// </summary>
	public static int AndroidOSVersion = -1;

	#region first init application

	void Awake() {
		Instance = this;

		// Keeps this object alive across scene loads, so the callbacks registered in Start remain
		// attached to it.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () {

		getAndroidOSVersion ();


		//purchase item result
		Callbacks.set(new IPurchaseVirtualGoodCallbackDelegates(delegate(VirtualGood virtualGood, CallbackContext callbackContext, MunerisException exception) {
			// Purchase failures and successes both reach this callback, so the loading popup is
			// closed before the outcome is inspected.
			CalviNor.PopupManager.Instance.closeLoadingPopup(false);
			if (exception == null) {
				Debug.Log("(PurchaseVirtualGoodCallback) purchase success" );
			} else {
				Debug.LogWarning("(PurchaseVirtualGoodCallback) purchase failed: " + exception.ToString() );
				// The premium spin waits for this outcome.
				if(virtualGood != null && virtualGood.getSku() == PluginSetting.PremiumSpin) {
					// Only a failed premium spin is marked here; its success is set later, in the
					// acknowledgment callback under the "Spin" case.
					JukeBox.premiumSpinPurchase = JukeBox.TakeoverStatus.Fail;
				}
				// The type check and the message text are both tested so a failure is matched even
				// when it arrives as a different exception type. An already-owned item triggers a
				// restore, which reports through the restore callback instead of OnIAPFail.
				if(exception is VirtualGoodAlreadyOwnedException || exception.ToString().Contains("Item Already Owned")) {
					//prevent item already onwed has no response
					PurchaseRestore();
				} else if(exception is PurchaseCancelledException || exception.ToString().Contains("Bad response received")) {
					//for purchaseCancelled, do nothing
				} else {
					ActionController.Instance.OnIAPFail();
				}
			}
		}
			));

		#region receive messages

		Callbacks.set(
			new IReceiveVirtualItemBundleMessageCallbackDelegates(
				delegate(VirtualItemBundleMessage message)
				{
					Debug.Log("message.sendAcknowledgment().execute()");
					// Acknowledging the message raises the acknowledgment callback below, which is
					// where purchased items are actually granted.
					message.sendAcknowledgment().execute();
				}
			));

		Callbacks.set(
			new ISendVirtualItemBundleAcknowledgmentCallbackDelegates(
				delegate(VirtualItemBundleAcknowledgment acknowledgment,
					VirtualItemBundleAcknowledgment outboxAcknowledgment,
					CallbackContext callbackContext,
					MunerisException exception)
				{
					if (exception == null) {
						VirtualItemBundle virtualItemBundle = acknowledgment.getMessage().getVirtualItemBundle();
						Debug.Log("(AcknowledgmentCallback)purchase success: " + virtualItemBundle.ToString());
						//to process success event
						foreach(VirtualItemAndQuantity virtualItemAndQuantity in virtualItemBundle.getVirtualItemAndQuantities()) {
							VirtualItem virtualItem = virtualItemAndQuantity.getVirtualItem();
							int quantity = virtualItemAndQuantity.getQuantity();
							Debug.Log("(AcknowledgmentCallback)item bought: " + virtualItem.getName() + ", quantity: " + quantity);
							// Each item in the bundle is matched by its item id; ids with no case
							// are only logged, while the price-logging step after the switch still
							// runs for them.
							switch(virtualItem.getVirtualItemId())
							{
								case "Gems":
								{
									// The source defaults to "iap" and is replaced only when the
									// message comes from a SystemSource. For example, a system id
									// "iap" grants gems with null text, while any other id also
									// passes the message text to OnIAPSuccess.
									string source = "iap";
									ISourceAddress sourceAddress = acknowledgment.getMessage().getSource();
									if(sourceAddress is SystemSource)
									{
										SystemSource systemSource = sourceAddress as SystemSource;
										source = systemSource.getSystemId();
									}

									if(source == "iap")
									{
										ActionController.Instance.OnIAPSuccess(quantity, null);
									}
									else
									{
										//purchased from last session, should sent data to server
										ActionController.Instance.OnIAPSuccess(quantity, acknowledgment.getMessage().getText());
									}
								}
								break;

								case "DoubleGemsForever":
									ActionController.Instance.OnSuperchargePurchaseSuccess(37);
									break;

								case "DoubleNotesForever":
									ActionController.Instance.OnSuperchargePurchaseSuccess(38);
									break;

								case "Spin":
									JukeBox.premiumSpinPurchase = JukeBox.TakeoverStatus.Success;
									break;	

								default:
									Debug.LogWarning("productType '"  + virtualItem.getVirtualItemId()
										+ "' is not found in game.");
									break;
							}
							// Purchase analytics need the cached product list; if details have not
							// loaded, nothing is logged. Only the first SKU match is used, and it
							// is logged only when its price string parses as a float.
							if(virtualGoodsList != null) {
								foreach(VirtualGood virtualGood in virtualGoodsList) {
									if(virtualGood.getSku().Equals(virtualItem.getVirtualItemId())) {
										float price = 0;
										if(float.TryParse(virtualGood.getPriceAndCurrency().getPrice(), out price)) {
											CalviNor.Singleton<FBAppEventHandler>.Instance.LogPurchaseEvent(price, virtualGood.getSku(), virtualGood.getPriceAndCurrency().getCurrency());
										}
										break;
									}
								}
							}
						}
					} else {
						Debug.LogWarning("(AcknowledgmentCallback)purchase failed: " + exception.ToString() );
						// A failed acknowledgment is treated as a failed purchase, so no items
						// from the bundle are granted.
						ActionController.Instance.OnIAPFail();
					}
				}
			));
		#endregion recieve messages

		#region restore purchase

		//restore purchase
		Callbacks.set(new IRestoreVirtualGoodsCallbackDelegates(delegate(List<VirtualGood> virtualGoods, CallbackContext callbackContext, MunerisException exception) {
			CalviNor.PopupManager.Instance.closeLoadingPopup(true);
			if (exception == null) {
				Debug.Log("(RestoreVirtualGoodsCallback) restore purchase success" );
				// The popup gets 1 when at least one good was restored, 0 for a null or empty
				// list, and -1 on error.
				if(virtualGoods != null && virtualGoods.Count > 0) {

					CalviNor.PopupManager.Instance.showRestoreResultPopup(1);
				} else {

					CalviNor.PopupManager.Instance.showRestoreResultPopup(0);
				}
			} else {
				Debug.LogWarning("(RestoreVirtualGoodsCallback)restore purchase failed: " + exception.ToString() );
				CalviNor.PopupManager.Instance.showRestoreResultPopup(-1);
			}
		}
		));
		#endregion restore purchase

		#region app event

		//app event callback
		Callbacks.add(new MunerisTakeoverCallbacks());
		//for envar update
		Callbacks.add(new IDetectEnvarsCargoChangeCallbackDelegates(delegate(JsonObject cargo) {
			// An environment-variable update triggers a new product fetch, which overwrites the
			// cached prices and the product list.
			RequestProductDetail(PluginSetting.ProductIds);
		}));

		#endregion app event

		//request product detail
		RequestProductDetail(PluginSetting.ProductIds);

		//register device for push notification
		Callbacks.add(new IRegisterPushNotificationCallbackDelegates(delegate(string registrationId, PushNotificationServiceProvider provider, MunerisException exception) {
			if(exception == null) {
				Debug.Log(debugLogPrefix + "installation id: " + DeviceIdentifiers.getInstallationId().getId() + " registrationId: " + registrationId);
			} else {
				Debug.Log(debugLogPrefix + "failed to register for push notification!Exception: " + exception.ToString());
			}
		}
		));
		// Registration runs only after its callback has been added, so the result is logged.
		PushNotifications.registerDevice().execute();

		//request Branch.io
		Branch.initSession(new Branch.BranchCallbackWithParams(delegate (Dictionary<string, object> parameters, string error) {
			// Branch parameters are only written to the console; nothing else reads them.
			if (error != null) {
				Console.WriteLine("Oh no, something went wrong: " + error);
			} else if (parameters.Count > 0) {
				Console.WriteLine("Branch initialization completed with the following params: " + parameters.Keys);
				//currently don't handle branch.io data as it's redundant
			}

		}));

		//request Heyzap
		HeyzapAds.Start ("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);
		// Fetched at startup so IsVideoAvailable can be true by the time the player asks for a
		// video.
		HZIncentivizedAd.Fetch ();


		// Only "failed" and "incentivized_result_complete" invoke rewardVideoCallback, with false
		// and true. That delegate must be assigned before either state arrives. Incomplete,
		// audio-finished and hide states only resume music, and only when the saved music setting
		// is 1.
		HZIncentivizedAd.AdDisplayListener videoDisplayListener = delegate(string adState, string adTag) {

			if(adState.Equals("failed"))
			{
				rewardVideoCallback(false);
				if(GameSave.Music == 1) {
					PGMusic.MusicPlayerNew.Instance.resumeAudio();
				}
			}

			if (adState.Equals ("incentivized_result_complete")) {
				rewardVideoCallback(true);
				if(GameSave.Music == 1) {
					PGMusic.MusicPlayerNew.Instance.resumeAudio();
				}
			}

			if (adState.Equals ("incentivized_result_incomplete")) {
				Debug.Log ("[HeyzapCallback]video incomplete");

				if(GameSave.Music == 1) {
					PGMusic.MusicPlayerNew.Instance.resumeAudio();
				}
			}

			if (adState.Equals ("audio_finished")) {
				Debug.Log ("[HeyzapCallback]video audio finished");
				if(GameSave.Music == 1) {
					PGMusic.MusicPlayerNew.Instance.resumeAudio();
				}
			}

			if(adState.Equals ("hide")) {
				Debug.Log ("[HeyzapCallback]video hidden");

				if(GameSave.Music == 1) {
					PGMusic.MusicPlayerNew.Instance.resumeAudio();
				}
			}
		};

		HZIncentivizedAd.SetDisplayListener (videoDisplayListener);
		OneSignal.StartInit (oneSignalAppKey, null)
			.HandleNotificationOpened (HandleNotificationOpened)
			.EndInit ();
	}

	private static void HandleNotificationOpened(OSNotificationOpenedResult result) {
	} 

	#endregion first init application

	#region Android API Level
	public static int getAndroidOSVersion() {
		// The first call reads Build.VERSION.SDK_INT through JNI and caches it. Later calls return
		// the cached value without touching JNI.
		if(AndroidOSVersion < 0) {
			IntPtr versionClass = AndroidJNI.FindClass("android/os/Build$VERSION");
			IntPtr sdkIntFieldID = AndroidJNI.GetStaticFieldID(versionClass, "SDK_INT", "I");
			AndroidOSVersion = AndroidJNI.GetStaticIntField(versionClass, sdkIntFieldID);
			return AndroidOSVersion;
		}
		return AndroidOSVersion;
	}
	#endregion Android API Level

	#region virtual goods
	/// <summary>
	/// The lookup is asynchronous; both the price table and virtualGoodsList change only when the
	/// callback succeeds.
	/// </summary>
	public void RequestProductDetail(List<string> productIds) {
		VirtualGoods.find().setSkus(productIds).setCallback(new IFindVirtualGoodsCallbackDelegates(delegate(List<VirtualGood> virtualGoods, CallbackContext callbackContext, MunerisException exception){
			if(exception == null) {
				foreach(VirtualGood virtualGood in virtualGoods) {
					// The store-localized price is preferred, with the good's default price as a
					// fallback. Each SKU's entry in ProductLocalPriceList is overwritten by every
					// successful fetch.
					if(virtualGood.getAppStoreLocalizedData() != null && virtualGood.getAppStoreLocalizedData().getPriceAndCurrency() != null) {
						Debug.Log("AppStoreLocalizedData of " + virtualGood.getName() + ": " + virtualGood.getAppStoreLocalizedData().getPriceAndCurrency().ToString());
						DataCenter.ProductLocalPriceList[virtualGood.getSku()] = virtualGood.getAppStoreLocalizedData().getPriceAndCurrency().getPrice();
					} else {
						Debug.Log("price and currency of " + virtualGood.getSku() + ": " + virtualGood.getPriceAndCurrency().getPrice());
						DataCenter.ProductLocalPriceList[virtualGood.getSku()] = virtualGood.getPriceAndCurrency().getPrice();
					}
				}
				// Replaced only on success, so a failed fetch keeps the previous list, which may
				// still be null.
				this.virtualGoodsList = virtualGoods;
			} else {
				Debug.LogWarning("error occur when requesting product detail: " + exception.ToString());
			}
		}))
		.execute();
	}

	/// <summary>
	/// Restore is started only when the network is reachable; its result arrives in the restore
	/// callback registered in Start.
	/// </summary>
	public void PurchaseRestore() {
		if(CalviNor.AppDataManager.IsNetworkReachable) {
			VirtualGoods.restore().execute();
		} else {
			CalviNor.PopupManager.Instance.showNoInternetWarning();
		}
	}

	public void PurchaseProduct(string productId) {
		Debug.Log("preparing to purchase product: " + productId);
		// A null list starts a new fetch instead of buying, so the caller has to try again once
		// details arrive. A SKU with no match does nothing.
		if(virtualGoodsList != null) {
			foreach(VirtualGood virtualGood in virtualGoodsList) {
				if(virtualGood.getSku().Equals(productId)) {
					virtualGood.purchase().execute();
					break;
				}
			}
		} else {
			Debug.LogWarning("Error: virtualGoodsList is not initialized!Will try to initialize again!");
			RequestProductDetail(PluginSetting.ProductIds);
		}
	}

	//check upon first time user clicks on purchase button
	public bool CheckIsIAPAvailable() {
		// True once any product fetch has succeeded, even if the list it returned was empty.
		return virtualGoodsList != null;
	}

	#endregion virtual goods

	#region video ads

	/// <summary>
	/// Both an ad loaded by Heyzap and a reachable network are required.
	/// </summary>
	public bool IsVideoAvailable {
		get {
			return HZIncentivizedAd.IsAvailable() && CalviNor.AppDataManager.IsNetworkReachable;
		}
	}

	public delegate void resultCallback(bool success);
	public static resultCallback rewardVideoCallback;
	public static resultCallback twitterLoginCallback;

	public void ShowVideoAd() {
		StartCoroutine (showVideoAd ());
	}
		
	/// <summary>
	/// Waits one frame at a time until the music has actually stopped before showing the ad. When
	/// no ad is available, nothing is shown and rewardVideoCallback is not called.
	/// </summary>
	IEnumerator showVideoAd() {
		if (IsVideoAvailable) { 
			PGMusic.MusicPlayerNew.Instance.pauseAudio ();

			while (PGMusic.MusicPlayerNew.Instance.audioIsPlaying ()) {
				yield return 1;
			}

			HZIncentivizedAd.Show ();
		}
		yield return 1;
	}
	#endregion video ads

	#region IOS app event

	public void ShowCustomerSupport() {
		// These reports are skipped while a takeover is loading, so a second one is not started on
		// top of it.
		if(!MunerisTakeoverCallbacks.isLoadingTakeover) {
			AppEvents.report("customersupport").execute();
		}
	}

	public void ShowPrivacyPolicy() {
		if(!MunerisTakeoverCallbacks.isLoadingTakeover) {
			AppEvents.report("privacypolicy").execute();
		}
	}

	#endregion IOS app event

	#region android app event

	/// <summary>
	/// Unlike the iOS reports above, these are sent without checking whether a takeover is loading.
	/// </summary>
	public void ShowMoreApps() {
		AppEvents.report("moreapps").execute();
	}
		
	public void ShowRateApp() {
		AppEvents.report("Rate").execute();
	}

	public void ShowFacebookPage() {
		AppEvents.report("FacebookPageLike").execute();
	}

	#endregion android app event

	//cross-promotion
	public void ShowCrossPromotionStorePage() {
	}

	/// <summary>
	/// Reports through the same app-event channel as the buttons above; parameters are attached
	/// only when a dictionary is given.
	/// </summary>
	public void LogFlurryEvent(string eventName, Dictionary<string, string> param = null) {
		if(param == null) {
			AppEvents.report(eventName).execute();
		} else {
			AppEvents.report(eventName).setParameters(param).execute();
		}
	}
}
