/*
 * Runs the skin shop. It shows one skin model at a time, lets the player spin it by dragging and
 * step through the list, and buys or selects skins. PlayerPrefs marks an unlock by setting skin
 * plus the index to 1 and stores the chosen index under skin, while coins come from Wallet. A
 * rewarded video ad can also be loaded and shown, and it grants coins when the ad reports a
 * reward.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShopMenu : BaseMenu {
	public BaseMenu mainMenu;
	public BaseMenu notificationMenu;
	public BaseMenu rewardsMenu;
	public GameObject[] skins;
	/// <summary>
	/// Prices by skin index, matching the order of skins.
	/// </summary>
	public int[] skinPrices;
	public GameObject priceTab;
	public GameObject purchaseButton, selectButton;

	/// <summary>
	/// Index of the skin currently on display, which is not necessarily the selected one.
	/// </summary>
	private int currentSkinID = 0;
	const string MY_REWARDED_VIDEO_AD_UNIT_ID_ANDROID = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";
	const string MY_REWARDED_VIDEO_AD_UNIT_ID_IOS = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";
	
	private Vector2 rotationDelta = Vector2.zero;
	/// <summary>
	/// Rotation that the display is reset to when leaving the shop.
	/// </summary>
	private Quaternion defaultRotation = Quaternion.Euler(0, 180f, 0);

	private void Start(){
		menuCG = GetComponent<CanvasGroup>();

        // The ad plugin is initialised only once.
        if (!GoogleMobileAd.IsInited)
        {
			GoogleMobileAd.Init();
        }
		
		GoogleMobileAd.SetRewardedVideosUnitID(MY_REWARDED_VIDEO_AD_UNIT_ID_ANDROID, MY_REWARDED_VIDEO_AD_UNIT_ID_IOS);
		
		GoogleMobileAd.AddTestDevice("YOUR_TEST_DEVICE_ID");
		
		// These handlers are removed again in OnDestroy.
		GoogleMobileAd.OnRewardedVideoAdFailedToLoad += OnRewardedVideoFailedToLoad;
		GoogleMobileAd.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
		GoogleMobileAd.OnRewarded += OnRewarded;
	}
	
	public override void Show(){
		base.Show();
		// The shop opens on the skin that is currently selected.
		currentSkinID = PlayerPrefs.GetInt("skin", 0);
		skins[currentSkinID].SetActive(true);

		if(isSkinUnlocked(currentSkinID))
			ChangePurchasePanel(true);
		else
			ChangePurchasePanel(false);
	}

	private bool isSkinUnlocked(int skinID){
		// Skin 0 is always owned; every other skin needs its flag set to 1.
		return skinID == 0 || PlayerPrefs.GetInt("skin" + skinID, 0) == 1;
	}

	private void ChangePurchasePanel(bool skinPurchased){
		priceTab.SetActive(!skinPurchased);
		// N0 adds group separators and no decimals; for example, 1500 shows as 1,500 Coins in an
		// English culture.
		if(!skinPurchased) priceTab.GetComponentInChildren<Text>().text = skinPrices[currentSkinID].ToString("N0") + " Coins";
		purchaseButton.SetActive(!skinPurchased);
		selectButton.SetActive(skinPurchased);
	}

	public void OnSkinDrag(BaseEventData baseData){
		// Half of the horizontal drag is taken from the y angle of the skin's root transform, so
		// dragging 20 pixels right turns it by -10 degrees.
		rotationDelta = ((PointerEventData)baseData).delta;
		float rotationY = skins[currentSkinID].transform.root.eulerAngles.y;
		skins[currentSkinID].transform.root.rotation = Quaternion.Euler(0, rotationY - rotationDelta.x / 2f, 0);
		Debug.Log("drag");
	}

	public void NextSkinButtonEvent(){
		Quaternion rot = skins[currentSkinID].transform.root.rotation;
		skins[currentSkinID].SetActive(false);
		// Wraps from the last skin to the first, and the next skin keeps the current rotation.
		currentSkinID++;
		if(currentSkinID >= skins.Length) currentSkinID = 0;
		skins[currentSkinID].SetActive(true);
		skins[currentSkinID].transform.root.rotation = rot;

		if(isSkinUnlocked(currentSkinID))
			ChangePurchasePanel(true);
		else
			ChangePurchasePanel(false);

		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}

	public void PrevSkinButtonEvent(){
		Quaternion rot = skins[currentSkinID].transform.root.rotation;
		skins[currentSkinID].SetActive(false);
		// Wraps from the first skin to the last.
		currentSkinID--;
		if(currentSkinID < 0) currentSkinID = skins.Length - 1;
		skins[currentSkinID].SetActive(true);
		skins[currentSkinID].transform.root.rotation = rot;

		if(isSkinUnlocked(currentSkinID))
			ChangePurchasePanel(true);
		else
			ChangePurchasePanel(false);

		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}

	public void BackButtonEvent(){
		// Resets the rotation and hides the model so that it does not show behind the main menu.
		skins[currentSkinID].transform.root.rotation = defaultRotation;
		skins[currentSkinID].SetActive(false);
		Hide();
		mainMenu.Show();
		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}

	public void SelectSkinButonEvent(){
		skins[currentSkinID].transform.root.rotation = defaultRotation;
		skins[currentSkinID].SetActive(false);

		// Saves the displayed skin as the one PlayerController shows in the next game; the select
		// button is visible only for owned skins.
		PlayerPrefs.SetInt("skin", currentSkinID);
		Hide();
		mainMenu.Show();
		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}

	public void PurchaseSkinButonEvent(){
		// Pays only after HasValue confirms the balance; otherwise a notification appears.
		if(Wallet.Instance.HasValue(skinPrices[currentSkinID])){
			Wallet.Instance.Pay(skinPrices[currentSkinID]);
			PlayerPrefs.SetInt("skin" + currentSkinID, 1);
			ChangePurchasePanel(true);
			MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.purchaseSound);
		}else{
			SetNotificationVisible(true);
		}

	}

	public void SetNotificationVisible(bool visible){
		// While the notification is up, the shop stops taking input and the skin model is hidden.
		menuCG.blocksRaycasts = !visible;
		skins[currentSkinID].SetActive(!visible);
		if(visible){
			notificationMenu.Show();
			MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.lockedSound);
		}else{
			notificationMenu.Hide();
			MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
		}

	}

	public void ShowRewardsMenu(){
		// Applies the same input block and hidden model while the rewards menu is open.
		menuCG.blocksRaycasts = false;
		skins[currentSkinID].SetActive(false);
		rewardsMenu.Show();

		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}

	public void HideRewardsMenu(){
		menuCG.blocksRaycasts = true;
		skins[currentSkinID].SetActive(true);
		rewardsMenu.Hide();
		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}
	
	private void OnRewardedVideoLoaded()
    {
        // A loaded video is shown at once, so WatchVideoAd both loads and plays it.
        GoogleMobileAd.ShowRewardedVideo();
    }

    public void WatchVideoAd()
    {
        GoogleMobileAd.LoadRewardedVideo();
    }

    private void OnRewardedVideoFailedToLoad(int id)
    {
        // Shows the error code in a native dialog.
        AndroidMessage.Create("Can't load video", "Error " + id);
    }

    private void OnRewarded(string itemID, int value)
    {
        // Grants a fixed 200 coins, ignoring the reported value, and closes the rewards menu.
        Wallet.Instance.Receive(200);
		HideRewardsMenu();
    }

    void OnDestroy()
    {
        // Unsubscribes so the static ad events no longer call this destroyed menu.
        GoogleMobileAd.OnRewardedVideoAdFailedToLoad -= OnRewardedVideoFailedToLoad;
        GoogleMobileAd.OnRewardedVideoLoaded -= OnRewardedVideoLoaded;
        GoogleMobileAd.OnRewarded -= OnRewarded;
    }

}
