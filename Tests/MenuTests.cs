/*
 * Checks the menu scene: saved sound and music switches, the wide-screen layout, the play button's
 * loading sequence, shop browsing, buying, selection, ownership rules, video rewards, records and
 * exit. Saved values are set between building a Host and calling Start, directly or through
 * Play.Menu's callback, so the scene reads them when it loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
	[Fact]
	public void MenuOpensWithSavedSwitchesAndWideLayout()
	{
		// At 1280 by 720 the canvas reference width is 800; at 2400 by 1080 it is 900 and the
		// background is scaled to 1.2.
		Assert.Contains("sound: MenuMusic", new Host().Start());
		Assert.Equal(800, Get<CanvasScaler>("Canvas").referenceResolution.x);
		Host host = new Host(2400, 1080);
		// Set after the Host is built but before Start, as Play.Menu does.
		PlayerPrefs.SetInt("sound_enabled", 0);
		PlayerPrefs.SetInt("music_enabled", 0);
		string screen = host.Start();
		Assert.DoesNotContain("MenuMusic", screen);
		Assert.Equal("SoundOff", Get<Image>("SoundButton").sprite.name);
		Assert.Equal("MusicOff", Get<Image>("MusicButton").sprite.name);
		Assert.Equal(900, Get<CanvasScaler>("Canvas").referenceResolution.x);
		Assert.Equal(1.2f, Engine.Find("Background").transform.localScale.x, 3);
	}

	[Fact]
	public void SoundSwitchFlipsSavesAndClicksOnlyWhenOn()
	{
		Host host = Menu();
		// Turning sound off plays no click; turning it back on does.
		Assert.DoesNotContain("Click", host.Do("MainMenu.SoundButtonEvent"));
		Assert.Equal(0, PlayerPrefs.GetInt("sound_enabled", 1));
		Assert.Equal("SoundOff", Get<Image>("SoundButton").sprite.name);
		Assert.Contains("sound: Click", host.Do("MainMenu.SoundButtonEvent"));
		Assert.Equal("SoundOn", Get<Image>("SoundButton").sprite.name);
	}

	[Fact]
	public void MusicSwitchStopsAndPlaysMenuMusic()
	{
		Host host = Menu();
		Assert.Contains("paused: MenuMusic", host.Do("MainMenu.MusicButtonEvent"));
		Assert.Equal(0, PlayerPrefs.GetInt("music_enabled", 1));
		Assert.Equal("MusicOff", Get<Image>("MusicButton").sprite.name);
		Assert.Contains("sound: MenuMusic", host.Do("MainMenu.MusicButtonEvent"));
		Assert.Equal("MusicOn", Get<Image>("MusicButton").sprite.name);
	}

	[Fact]
	public void PlayFadesInLoadingThenLoadsGameWhileBarFills()
	{
		Host host = Menu();
		host.Do("MainMenu.PlayButtonEvent");
		Assert.Equal(0, Get<CanvasGroup>("MainMenu").alpha);
		// 0.18 seconds is 11 frames, and the loading panel is fully shown by then. Six more single
		// frames fill the bar in thirds before scene 1 becomes active.
		string screens = host.Do("wait 0.18");
		Assert.Equal(1, Get<CanvasGroup>("LoadingMenu").alpha);
		for (int i = 0; i < 6; i++)
			screens += host.Do("wait 0");
		Assert.Contains("LoadingBar fill 0.33", screens);
		Assert.Contains("LoadingBar fill 0.67", screens);
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
		Assert.NotNull(One<Gameplay>());
	}

	[Fact]
	public void ShopBrowsesWrapsDragsAndGoesBack()
	{
		Host host = Menu();
		host.Do("MainMenu.ShopButtonEvent");
		Assert.True(Engine.Find("Skin0").activeSelf && Engine.Find("SelectButton").activeSelf);
		// From skin 0, next shows skin 1's price; two presses of previous go from 1 to 0 and wrap
		// to 3.
		Assert.Contains("Price: 1,500 Coins", host.Do("ShopMenu.NextSkinButtonEvent"));
		Assert.True(Engine.Find("PurchaseButton").activeSelf && !Engine.Find("SelectButton").activeSelf);
		host.Do("ShopMenu.PrevSkinButtonEvent");
		Assert.Contains("Price: 5,000 Coins", host.Do("ShopMenu.PrevSkinButtonEvent"));
		host.Do("ShopMenu.NextSkinButtonEvent");
		Assert.True(Engine.Find("Skin0").activeSelf && !Engine.Find("Skin3").activeSelf);
		// A horizontal drag of 40 turns the preview from 180 to 160 degrees.
		host.Do("ShopMenu.OnSkinDrag 40");
		Transform preview = Engine.Find("SkinPreview").transform;
		Assert.Equal(160, preview.eulerAngles.y, 2);
		host.Do("ShopMenu.BackButtonEvent");
		Assert.Equal(180, preview.eulerAngles.y, 2);
		Assert.StartsWith("--- panels: MainMenu\n", host.Do("wait 0.3"));
	}

	[Fact]
	public void BuyingPaysOrShowsTheNotification()
	{
		// 2000 coins buy skin 1 at 1500, leaving 500, but not skin 2 at 3000.
		Host host = Menu(() => PlayerPrefs.SetInt("coins", 2000));
		host.Do("MainMenu.ShopButtonEvent");
		host.Do("ShopMenu.NextSkinButtonEvent");
		string screen = host.Do("ShopMenu.PurchaseSkinButonEvent");
		Assert.Contains("Money: 500", screen);
		Assert.Contains("sound: Purchase", screen);
		Assert.Equal(1, PlayerPrefs.GetInt("skin1"));
		Assert.True(Engine.Find("SelectButton").activeSelf);
		host.Do("ShopMenu.NextSkinButtonEvent");
		screen = host.Do("ShopMenu.PurchaseSkinButonEvent") + host.Do("wait 0.3");
		Assert.Contains("sound: Locked", screen);
		Assert.Contains("NotificationMenu", screen);
		Assert.False(Engine.Find("Skin2").activeSelf);
		Assert.Contains("Money: 500", screen);
		// Hiding the notification brings skin 2 back and lets the shop take input again.
		host.Do("ShopMenu.SetNotificationVisible false");
		Assert.True(Engine.Find("Skin2").activeSelf && Get<CanvasGroup>("ShopMenu").blocksRaycasts);
		Assert.DoesNotContain("NotificationMenu", host.Do("wait 0.3"));
	}

	[Fact]
	public void WalletAndOwnershipRules()
	{
		// Only a saved value of 1 counts as owned: skin2 saved as 2 still shows its price tab,
		// while skin3 saved as 1 does not. A payment above the balance changes nothing.
		Host host = Menu(() => { PlayerPrefs.SetInt("coins", 100); PlayerPrefs.SetInt("skin2", 2); PlayerPrefs.SetInt("skin3", 1); });
		Wallet wallet = One<Wallet>();
		Assert.False(wallet.HasValue(101));
		wallet.Pay(101);
		Assert.Equal(100, wallet.getBalance());
		Assert.Equal(100, PlayerPrefs.GetInt("coins"));
		host.Do("MainMenu.ShopButtonEvent");
		host.Do("ShopMenu.NextSkinButtonEvent");
		host.Do("ShopMenu.NextSkinButtonEvent");
		Assert.True(Engine.Find("PriceTab").activeSelf);
		host.Do("ShopMenu.NextSkinButtonEvent");
		Assert.False(Engine.Find("PriceTab").activeSelf);
	}

	[Fact]
	public void SelectedSkinIsWornInTheGame()
	{
		Host host = Menu(() => PlayerPrefs.SetInt("skin1", 1));
		host.Do("MainMenu.ShopButtonEvent");
		host.Do("ShopMenu.NextSkinButtonEvent");
		host.Do("ShopMenu.SelectSkinButonEvent");
		Assert.Equal(1, PlayerPrefs.GetInt("skin"));
		host.Do("MainMenu.PlayButtonEvent");
		host.Do("wait 1");
		Transform player = Engine.Find("Player").transform;
		Assert.True(Engine.Find("Skin1").activeInHierarchy && Engine.Find("Skin1").transform.parent == player);
		Assert.False(Engine.Find("Skin0").activeSelf);
	}

	[Fact]
	public void FreeCoinsForAVideoOrThePopupWhenItFails()
	{
		Host host = Menu();
		host.Do("MainMenu.ShopButtonEvent");
		Assert.Contains("RewardsMenu", host.Do("ShopMenu.ShowRewardsMenu"));
		// A watched video adds 200; with the network off the popup shows and the balance stays.
		Assert.Contains("Money: 200", host.Do("ShopMenu.WatchVideoAd"));
		Assert.DoesNotContain("RewardsMenu", host.Do("wait 0.3"));
		host.Do("network off");
		string screen = host.Do("ShopMenu.WatchVideoAd");
		Assert.Contains("popup: Can't load video", screen);
		Assert.Contains("Money: 200", screen);
	}

	[Fact]
	public void RecordsConnectThenSubmitAndShow()
	{
		Host host = Menu(() => { PlayerPrefs.SetInt("distance", 120); PlayerPrefs.SetInt("total_earned", 50); });
		// The first press only connects; the second submits the saved distance and total coins.
		string screen = host.Do("MainMenu.RecordsButtonEvent");
		Assert.Contains("Google Play connected", screen);
		Assert.DoesNotContain("leaderboards", screen);
		Assert.Contains("leaderboards: YOUR_DISTANCE_LEADERBOARD_ID 120, YOUR_COINS_LEADERBOARD_ID 50", host.Do("MainMenu.RecordsButtonEvent"));
	}

	[Fact]
	public void ExitQuits()
	{
		Menu().Do("MainMenu.ExitButtonEvent");
		Assert.True(Engine.quit);
	}
}
