/*
 * Covers a run's end and the in-game buttons: the continue offer and its countdown, the payout,
 * continuing, cancelling or failing the video, pause, restart, exit, share, the sound switches,
 * the FPS label, the screenshot key and decor. Ride taps, rides two seconds and adds 7 to the
 * score. Die deals 1000 damage through a typed call, so each test reaches its checks from a known
 * state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RunTests
{
	static Host Ride(Host host)
	{
		host.Do("tap");
		host.Do("wait 2");
		One<Gameplay>().AddScore(7);
		return host;
	}

	static string Die(Host host) => host.Do("Player.AddDamage 1000");

	[Fact]
	public void FirstDeathOffersAContinueThatTimesOutToThePayout()
	{
		// 10 saved coins plus the 7 scored give 17, and the best distance rises from 5 to the 20
		// ridden.
		Host host = Ride(Game(() => { PlayerPrefs.SetInt("coins", 10); PlayerPrefs.SetInt("distance", 5); }));
		GoogleMobileAd.LoadInterstitialAd();
		string screen = Die(host);
		Assert.Contains("ContinueCounter: 9", screen);
		Assert.DoesNotContain("GameOverPanel", screen);
		// The counter falls from 9 to 0 over nine seconds, and the game over panel appears about a
		// second later.
		Assert.Contains("ContinueCounter: 0", host.Do("wait 8.99"));
		Assert.DoesNotContain("GameOverPanel", host.Do("wait 0.5"));
		screen = host.Do("wait 0.5") + host.Do("wait 0.1");
		Assert.Contains("GameOverPanel", screen);
		Assert.Contains("interstitial ad shown", screen);
		Assert.Contains("paused: GameMusic", screen);
		Assert.Equal(17, PlayerPrefs.GetInt("coins"));
		Assert.Equal(7, PlayerPrefs.GetInt("total_earned"));
		Assert.Equal(20, PlayerPrefs.GetInt("distance"));
	}

	[Fact]
	public void ContinueReloadsTheRunKeepingDistanceAndCoinsWithNoSecondOffer()
	{
		Host host = Ride(Game(() => PlayerPrefs.SetInt("distance", 500)));
		Die(host);
		// Continuing keeps distance 20 and score 7. A second death skips the offer, and the best
		// distance of 500 is kept since 30 is less.
		string screen = host.Do("Gameplay.RewardContinueButtonEvent") + host.Do("wait 0");
		Assert.Contains("rewarded video watched", screen);
		Assert.Contains("Distance: Distance: 20", screen);
		Assert.Contains("Score: 7", screen);
		host.Do("tap");
		Assert.Contains("Distance: Distance: 30", host.Do("wait 1"));
		screen = Die(host) + host.Do("wait 0.6");
		Assert.Contains("GameOverPanel", screen);
		Assert.DoesNotContain("ContinuePanel", screen);
		Assert.Equal(7, PlayerPrefs.GetInt("coins"));
		Assert.Equal(500, PlayerPrefs.GetInt("distance"));
	}

	[Fact]
	public void CancelFailedVideoOrNoNetworkEndTheRun()
	{
		Host host = Ride(Game());
		Die(host);
		Assert.Contains("GameOverPanel", host.Do("Gameplay.RewardCancelButtonEvent") + host.Do("wait 0.6"));
		host.Do("wait 10");
		// A load failure reported after the run ended leaves the 7 coins as they are.
		GoogleMobileAd.OnRewardedVideoAdFailedToLoad(2);
		Assert.Equal(7, PlayerPrefs.GetInt("coins"));

		host = Ride(Game());
		Die(host);
		host.Do("network off");
		string screen = host.Do("Gameplay.RewardContinueButtonEvent") + host.Do("wait 0.6");
		Assert.Contains("popup: Can't load video / Error 2", screen);
		Assert.Contains("GameOverPanel", screen);
		Assert.Equal(0, PlayerPrefs.GetInt("continue"));

		host = Game();
		host.Do("network off");
		// After a restart with the network off, the next death still goes straight to the game
		// over panel.
		host.Do("Gameplay.RestartGame");
		Assert.Contains("GameOverPanel", Die(Ride(host)) + host.Do("wait 0.6"));
	}

	[Fact]
	public void PauseResumeRestartAndExit()
	{
		Host host = Ride(Game());
		float x = One<PlayerController>().transform.position.x;
		Assert.StartsWith("--- panels: PausePanel\n", host.Do("Gameplay.SetPaused true"));
		host.Do("wait 1");
		// Pausing freezes the player; after resuming, the player moves more than 5 further within
		// one second.
		Assert.Equal(x, One<PlayerController>().transform.position.x, 1);
		string screens = host.Do("Gameplay.SetPaused false");
		for (int i = 0; i < 60; i++)
			screens += host.Do("wait 0");
		Assert.Contains("IngamePanel", screens);
		Assert.DoesNotContain("NaN", screens);
		Assert.True(One<PlayerController>().transform.position.x > x + 5);
		Gameplay before = One<Gameplay>();
		Assert.Contains("Distance: Distance: 0", host.Do("Gameplay.RestartGame"));
		Assert.NotEqual(before, One<Gameplay>());
		Assert.Contains("MainMenu", host.Do("Gameplay.ExitGame"));
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void ShareSendsTheScreenshotAndText()
	{
		// The shared image is the screen size, 1280 by 720 by default.
		Assert.Matches("share: Share your result / Check my score in .+ / image 1280x720", Game().Do("Gameplay.ShareResults"));
	}

	[Fact]
	public void SoundsFollowTheirSwitches()
	{
		Host host = Game(() => { PlayerPrefs.SetInt("sound_enabled", 0); });
		string screen = host.Do("Gameplay.SetPaused true");
		Assert.DoesNotContain("sound: Click", screen);
		host = Game(() => { PlayerPrefs.SetInt("music_enabled", 0); });
		Assert.DoesNotContain("GameMusic", host.Do("wait 1") + host.Do("Gameplay.SetPaused true"));
		Assert.Contains("sound: Click", host.Do("Gameplay.SetPaused false"));
	}

	[Fact]
	public void FpsTextAndScreenshotKey()
	{
		Host host = Game();
		// Frames at 60 per second make the FPS label read 60.00.
		Assert.Contains("FPS: 60.00 FPS", host.Do("wait 0.5"));
		string screen = host.Do("rclick");
		Assert.Matches(@"screenshot: E:\\Screenshots\\screen\d{3,5}\.png", screen);
		Assert.Contains("log: OK", screen);
	}

	[Fact]
	public void DecorAndEffectsRun()
	{
		Host host = Menu();
		Transform bird = Engine.Find("Bird").transform;
		Image play = Get<Image>("PlayButton");
		host.Do("wait 0.5");
		// The bird moves 1 unit in half a second and has turned to yaw 270 five seconds later.
		Assert.Equal(-4, bird.position.x, 1);
		Assert.Equal(0.75f, play.color.a, 2);
		Assert.Equal(0.75f, Get<Outline>("PurchaseButton").effectColor.a, 2);
		host.Do("wait 5");
		Assert.Equal(270, bird.eulerAngles.y, 1);

		host = Game();
		Assert.True(Engine.Find("Effects") && Engine.Find("Line"));
		host.Do("EffectsHelp.Unlock");
		Assert.False(One<CFX_InspectorHelp>().Locked);
		host.Do("tap");
		// Spawned at y 9, out of the player's reach. In 0.25 s the effect turns 22.5 degrees, 90
		// per second times 0.25. With OnlyDeactivate set, it is left inactive rather than
		// destroyed once its particles end.
		GameObject gift = Object.Instantiate(One<IslandGenerator>().bonusPrefabs[0], new Vector3(0, 9, 0), Quaternion.identity);
		GameObject effect = Object.Instantiate(gift.GetComponent<Gift>().effectPrefab, Vector3.zero, Quaternion.identity);
		effect.GetComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = true;
		host.Do("wait 0.25");
		Assert.Equal(90, gift.transform.eulerAngles.y, 0);
		Assert.Equal(22.5f, effect.transform.eulerAngles.y, 0);
		Assert.True(effect.GetComponent<ParticleSystem>().IsAlive());
		host.Do("wait 1.5");
		Assert.False(Engine.Find("Effects") || Engine.Find("Line"));
		Assert.True(effect && !effect.activeSelf);
	}
}
