/*
 * On start, restores the sound and music button sprites and music playback from PlayerPrefs, and
 * enlarges the layout on very wide screens. Its button handlers open the loading or shop menu,
 * show leaderboards, quit, and toggle the sound and music flags that both sound managers read.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : BaseMenu
{
	public CanvasScaler uiCanvas;
	public Transform bgImage;
	public BaseMenu shopMenu;
	public BaseMenu loadingMenu;
	public Button soundButton;
	public Button musicButton;

	public Sprite soundOnSprite;
	public Sprite soundOffSprite;

	public Sprite musicOnSprite;
	public Sprite musicOffSprite;

    private string DISTANCE_LEADERBOARD_ID = "YOUR_DISTANCE_LEADERBOARD_ID";
    private string COINS_LEADERBOARD_ID = "YOUR_COINS_LEADERBOARD_ID";

    private string DISTANCE_LEADERBOARD_ID_IOS = "YOUR_DISTANCE_LEADERBOARD_ID_IOS";
    private string COINS_LEADERBOARD_ID_IOS = "YOUR_COINS_LEADERBOARD_ID_IOS";

    void Start ()
	{
		menuCG = GetComponent<CanvasGroup>();

        // A missing key counts as enabled, so only an explicit 0 switches the sprite to off.
        if (PlayerPrefs.GetInt("sound_enabled", 1) == 0)
        {
			soundButton.image.sprite = soundOffSprite;
		}

        if (PlayerPrefs.GetInt("music_enabled", 1) == 1)
        {
			MenuSoundManager.Instance.PlayMusic();
		}
        else
        {
			musicButton.image.sprite = musicOffSprite;
		}

		// The float cast avoids integer division. For example, 2340x1080 gives 2.17 and takes this
		// branch, whereas integer division would give 2 and skip it.
		if((float)Screen.width / Screen.height > 2)
        {
			uiCanvas.referenceResolution = new Vector2(900, 600);
			bgImage.localScale = Vector3.one * 1.2f;
        }
	}
	
	public void PlayButtonEvent()
    {
        // The main menu is hidden instantly rather than faded, and the loading menu starts the
        // scene load once its own fade completes.
        menuCG.alpha = 0;
        menuCG.blocksRaycasts = false;
        loadingMenu.Show();
        MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
    }

    public void ShopButtonEvent()
    {
        Hide();
        shopMenu.Show();
        MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
    }

    public void RecordsButtonEvent()
    {
        // When not connected, a tap only starts connecting. A later tap submits the stored best
        // distance and total earned coins, then opens the leaderboards.
        if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
        {
            GooglePlayConnection.Instance.Connect();
        }
        else
        {
            GooglePlayManager.Instance.SubmitScoreById(DISTANCE_LEADERBOARD_ID, PlayerPrefs.GetInt("distance", 0), string.Empty);
            GooglePlayManager.Instance.SubmitScoreById(COINS_LEADERBOARD_ID, PlayerPrefs.GetInt("total_earned", 0), string.Empty);
            GooglePlayManager.Instance.ShowLeaderBoardsUI();
        }
    }

    public void ExitButtonEvent()
    {
        Application.Quit();
    }

    public void SoundButtonEvent()
    {
        if (PlayerPrefs.GetInt("sound_enabled", 1) == 1)
        {
			soundButton.image.sprite = soundOffSprite;
			PlayerPrefs.SetInt("sound_enabled", 0);
		}
        else
        {
			soundButton.image.sprite = soundOnSprite;
			PlayerPrefs.SetInt("sound_enabled", 1);
		}

		// The click plays after the flag is flipped, so it is heard when sound is turned on and is
		// silent when sound is turned off.
		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}

    public void MusicButtonEvent()
    {
        if (PlayerPrefs.GetInt("music_enabled", 1) == 1)
        {
            musicButton.image.sprite = musicOffSprite;
            PlayerPrefs.SetInt("music_enabled", 0);
			MenuSoundManager.Instance.StopMusic();
        }
        else
        {
			musicButton.image.sprite = musicOnSprite;
			// The flag is written before PlayMusic because PlayMusic checks it.
			PlayerPrefs.SetInt("music_enabled", 1);
			MenuSoundManager.Instance.PlayMusic();
		}

		MenuSoundManager.Instance.PlaySound(MenuSoundManager.Instance.clickSound);
	}
}
