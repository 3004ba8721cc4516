/*
 * Drives one run of the game. The state starts at Prepare, the first tap switches it to Playing,
 * and Paused and GameOver follow; other components read the state through the static Instance. It
 * counts distance and coins, swaps the HUD, pause, continue and game-over panels, and writes
 * results to PlayerPrefs. A first game over may offer one continue: a watched rewarded video
 * stores progress in PlayerPrefs and reloads the scene, and Start restores that progress.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Gameplay : MonoBehaviour
{
    public enum GameState
    {
        Prepare,
        Playing,
        Paused,
        GameOver
    }

    public Transform player;

    public CanvasGroup ingamePanel;
    public CanvasGroup pausePanel;
    public CanvasGroup gameOverPanel;

    public CanvasGroup rewardContinuePanel;

    public Text scoreLabel;
    public Text bonusLabel;
    public Text distanceLabel;

    public Text continueCounterText;
    public Text continueText;

    public GameObject[] startUIObjects;

    /// <summary>
    /// Coins of this run, seeded from PlayerPrefs after a continue. They are added to the stored
    /// totals only at the final game over.
    /// </summary>
    private int score;
    private int distance;
    /// <summary>
    /// Distance reached before a continue. The label and the best record use savedDistance plus
    /// distance.
    /// </summary>
    private int savedDistance;

    private GameState gameState;

    private float startPlayerX;
    /// <summary>
    /// Resting Y of the bonus label. ShowBonusText slides the label relative to this value and
    /// snaps it back to it.
    /// </summary>
    private float bonusLabelYPos;

    public static Gameplay Instance;

    private const string MY_ANDROID_INTERSTITIAL_AD_UNIT_ID = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";
    private const string MY_IOS_INTERSTITIAL_AD_UNIT_ID = "YOUR_IOS_INTERSTITIAL_AD_UNIT_ID";
    private const string MY_REWARDED_VIDEO_AD_UNIT_ID_ANDROID = "YOUR_ANDROID_REWARDED_VIDEO_AD_UNIT_ID";
    private const string MY_REWARDED_VIDEO_AD_UNIT_ID_IOS = "YOUR_IOS_REWARDED_VIDEO_AD_UNIT_ID";


    /// <summary>
    /// Set on the first continue tap, so repeated taps don't request another video.
    /// </summary>
    private bool isRewardedVideoLoading;
    private bool isRewardedVideoCancelled;
    public float fadeMenuTime = 0.5f;

    /// <summary>
    /// Allows one continue offer per scene load. It is cleared when the offer opens, when the
    /// device is offline at start, or when this load is itself a continue.
    /// </summary>
    private bool canContinue = true;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        GameSoundManager.Instance.PlayMusic();

        startPlayerX = player.position.x;
        bonusLabelYPos = bonusLabel.GetComponent<RectTransform>().anchoredPosition.y;

        if (!GoogleMobileAd.IsInited)
        {
            GoogleMobileAd.Init();
        }

        GoogleMobileAd.SetInterstisialsUnitID(MY_ANDROID_INTERSTITIAL_AD_UNIT_ID, MY_IOS_INTERSTITIAL_AD_UNIT_ID, string.Empty);
        GoogleMobileAd.SetRewardedVideosUnitID(MY_REWARDED_VIDEO_AD_UNIT_ID_ANDROID, MY_REWARDED_VIDEO_AD_UNIT_ID_IOS);

        // These events are reached through the class, not this instance. Each scene load therefore
        // subscribes its new Gameplay, and OnDestroy unsubscribes the old one; otherwise a
        // destroyed instance would still receive ad callbacks.
        GoogleMobileAd.OnRewardedVideoAdFailedToLoad += OnRewardedVideoFailedToLoad;
        GoogleMobileAd.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
        GoogleMobileAd.OnRewarded += OnRewarded;


        GoogleMobileAd.SetGender(GoogleGender.Male);        
        GoogleMobileAd.AddKeyword("game");
        GoogleMobileAd.AddTestDevice("YOUR_TEST_DEVICE_ID");
        
        // The int overload excludes 2, so the result is 0 or 1 and about half the runs preload an
        // interstitial. OnGameOver shows it only if it is ready.
        if (Random.Range(0, 2) == 1)
        {
            GoogleMobileAd.LoadInterstitialAd();
        }

        // When offline at start, the first game over goes straight to the game-over panel instead
        // of the continue offer.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            canContinue = false;
        }

        // Set by ContinueGame before the reload. It is cleared at once so that a later plain
        // restart starts from zero, and the saved distance and coins are restored to the fields
        // and labels.
        if(PlayerPrefs.GetInt("continue", 0) == 1)
        {
            canContinue = false;
            PlayerPrefs.SetInt("continue", 0);

            savedDistance = PlayerPrefs.GetInt("temp_distance", 0);
            distanceLabel.text = "Distance: " + savedDistance.ToString();

            score = PlayerPrefs.GetInt("temp_coins", 0);
            scoreLabel.text = score.ToString();
        }
    }

    void Update()
    {
        if (gameState == GameState.Prepare)
        {
            // The first tap anywhere starts the run. The return keeps Prepare frames from counting
            // distance.
            if (Input.GetMouseButtonDown(0))
            {
                gameState = GameState.Playing;
                player.GetComponent<PlayerController>().EnableTrail();
                for(int i=0; i<startUIObjects.Length;i++)
                {
                    startUIObjects[i].SetActive(false);
                }
            }
            return;
        }

        if(gameState == GameState.Playing)
        {
            UpdateDistance();
        }
    }

    private void UpdateDistance()
    {
        // Example: a start X of 5 and a player X of 17.6 give 13. Distance only grows, so rolling
        // back never lowers it.
        int dist = Mathf.RoundToInt(player.transform.position.x - startPlayerX);
        if (dist > distance)
        {
            distance = dist;
            distanceLabel.text = "Distance: " + (savedDistance + distance).ToString();
        }
    }

    /// <summary>
    /// Called at death, and again after a declined, timed-out or failed continue. With canContinue
    /// set, it only opens the continue offer and saves nothing. Otherwise it shows the game-over
    /// panel, adds score to coins and total_earned, and keeps the larger best distance.
    /// </summary>
    public void OnGameOver()
    {
        gameState = GameState.GameOver;

        // Input is blocked at once, so HUD buttons can't be pressed during the fade.
        ingamePanel.blocksRaycasts = false;
        LeanTween.alphaCanvas(ingamePanel, 0.0f, fadeMenuTime);

        if (canContinue)
        {
            canContinue = false;
            ShowContinueMenu();
        }
        else
        {
            LeanTween.alphaCanvas(gameOverPanel, 1.0f, fadeMenuTime).setOnComplete(() =>
            {
                gameOverPanel.blocksRaycasts = true;
            });

            GameSoundManager.Instance.StopMusic();
            PlayerPrefs.SetInt("coins", PlayerPrefs.GetInt("coins", 0) + score);
            PlayerPrefs.SetInt("total_earned", PlayerPrefs.GetInt("total_earned", 0) + score);

            // Example: 120 before a continue plus 80 after gives 200, which replaces a stored best
            // of 150.
            int totalDistance = savedDistance + distance;
            if (PlayerPrefs.GetInt("distance", 0) < totalDistance)
            {
                PlayerPrefs.SetInt("distance", totalDistance);
            }

            if (GoogleMobileAd.IsInterstitialReady)
            {
                GoogleMobileAd.ShowInterstitialAd();
            }
        }
    }

    private void ContinueGame()
    {
        PlayerPrefs.SetInt("continue", 1);        
        PlayerPrefs.SetInt("temp_distance", distance);
        PlayerPrefs.SetInt("temp_coins", score);

        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void SetPaused(bool paused)
    {
        GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.clickSound);
        ingamePanel.blocksRaycasts = !paused;
        ingamePanel.alpha = paused ? 0 : 1;

        pausePanel.blocksRaycasts = paused;
        pausePanel.alpha = paused ? 1 : 0;

        // A time scale of 0 freezes physics. The Paused state makes isPlaying false, which the
        // camera and the parallax layer check.
        Time.timeScale = paused ? 0 : 1;
        gameState = paused ? GameState.Paused : GameState.Playing;
    }

    public void RestartGame()
    {
        GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.clickSound);
        // Time.timeScale survives scene loads, so it is reset here; otherwise a restart from the
        // pause menu would stay frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void ExitGame()
    {
        GameSoundManager.Instance.PlaySound(GameSoundManager.Instance.clickSound);
        Time.timeScale = 1;
        SceneManager.LoadScene(0);
    }

    public void ShareResults()
    {
        Texture2D screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screenshot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenshot.Apply();

        AndroidSocialGate.StartShareIntent("Share your result", "Check my score in Santa Snow Ride, can you beat me?", screenshot, string.Empty);
    }

    public void AddScore(int value)
    {
        score += value;
        scoreLabel.text = score.ToString();
    }

    public bool isPlaying()
    {
        return gameState == GameState.Playing;
    }

    public bool isPaused()
    {
        return gameState == GameState.Paused;
    }


    public void ShowBonusText(string text)
    {        
        // A bonus still animating is cancelled and the label snapped back, so the new bonus starts
        // from rest.
        if(LeanTween.isTweening(bonusLabel.gameObject))
        {
            LeanTween.cancel(bonusLabel.gameObject);
            Vector3 pos = bonusLabel.GetComponent<RectTransform>().anchoredPosition;
            pos.y = bonusLabelYPos;
            bonusLabel.GetComponent<RectTransform>().anchoredPosition = pos;
        }

        bonusLabel.text = text;
        // Timeline: the label slides down 75 units over 0.5 s, holds until 2 s, slides back over
        // 0.5 s, and then its text is cleared.
        LeanTween.moveY(bonusLabel.GetComponent<RectTransform>(), bonusLabelYPos - 75, 0.5f);
        LeanTween.moveY(bonusLabel.GetComponent<RectTransform>(), bonusLabelYPos, 0.5f).setDelay(2f).setOnComplete(() => {
            bonusLabel.text = string.Empty;
        });
    }

    void OnDestroy()
    {
        GoogleMobileAd.OnRewardedVideoAdFailedToLoad -= OnRewardedVideoFailedToLoad;
        GoogleMobileAd.OnRewardedVideoLoaded -= OnRewardedVideoLoaded;
        GoogleMobileAd.OnRewarded -= OnRewarded;
    }

    void OnRewardedVideoLoaded()
    {
        // The video is shown as soon as it loads, unless the offer was cancelled in the meantime.
        if (!isRewardedVideoCancelled)
        {
            GoogleMobileAd.ShowRewardedVideo();
        }
    }

    void OnRewardedVideoFailedToLoad(int id)
    {
        // After a cancel the run has already ended, so a load that fails later changes nothing.
        if (isRewardedVideoCancelled)
        {
            return;
        }

        AndroidMessage.Create("Can't load video", "Error " + id.ToString());
        rewardContinuePanel.blocksRaycasts = false;
        rewardContinuePanel.GetComponent<BaseMenu>().Hide();
        // canContinue was cleared when the offer opened, so this call ends the run at the
        // game-over panel.
        OnGameOver();
    }

    void OnRewarded(string itemID, int value)
    {
        ContinueGame();
    }

    public void RewardContinueButtonEvent()
    {
        if (isRewardedVideoLoading)
        {
            return;
        }

        isRewardedVideoLoading = true;
        GoogleMobileAd.LoadRewardedVideo();
        // Cancels the countdown and its timeout, so waiting for the video can't end the run.
        LeanTween.cancel(gameObject);
        continueCounterText.text = string.Empty;
        continueText.text = "LOADING VIDEO";
    }

    public void RewardCancelButtonEvent()
    {
        // The flag is set first, so any ad callback arriving later is ignored.
        isRewardedVideoCancelled = true;
        // Stops the countdown, whose timeout would otherwise end the run a second time.
        LeanTween.cancel(gameObject);
        rewardContinuePanel.blocksRaycasts = false;
        rewardContinuePanel.GetComponent<BaseMenu>().Hide();
        OnGameOver();
    }

    private int counter = 9;
    public void ShowContinueMenu()
    {
        Time.timeScale = 1;
        
        rewardContinuePanel.gameObject.SetActive(true);
        // The panel is clickable at once, unlike BaseMenu.Show, which enables raycasts only after
        // its fade.
        rewardContinuePanel.blocksRaycasts = true;
        rewardContinuePanel.GetComponent<BaseMenu>().Show();
        continueCounterText.text = "9";
        counter = 9;
        // Nine calls at 1 to 9 s count the display down from 9 to 0 on unscaled time, and the
        // tenth call at 10 s cancels the offer. All of them are on this GameObject, so
        // LeanTween.cancel(gameObject) stops them together.
        LeanTween.delayedCall(gameObject, 1, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 2, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 3, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 4, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 5, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 6, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 7, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 8, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 9, () =>
        {
            DecreaseTimer();
        }).setIgnoreTimeScale(true);
        LeanTween.delayedCall(gameObject, 10, () =>
        {
            RewardCancelButtonEvent();
        }).setIgnoreTimeScale(true);
    }

    private void DecreaseTimer()
    {
        counter--;
        continueCounterText.text = counter.ToString();
    }
}
