/*
 * Fades a menu's CanvasGroup in and out on unscaled time, so it still works while the game is
 * paused. Clicks are blocked at once on hide and are enabled only after the fade-in completes.
 */
using UnityEngine;

public class BaseMenu: MonoBehaviour
{
	protected CanvasGroup menuCG;
	public float fadeSpeed = 0.2f;

	void Start ()
	{
		menuCG = GetComponent<CanvasGroup>();
	}

	public virtual void Show()
    {
		LeanTween.alphaCanvas(menuCG, 1f, fadeSpeed)
					.setOnComplete(() => {
						ShowActions();
						})
                    .setIgnoreTimeScale(true);
	}

	public virtual void Hide()
	{
		menuCG.blocksRaycasts = false;
        LeanTween.alphaCanvas(menuCG, 0, fadeSpeed).setIgnoreTimeScale(true);
	}

	protected virtual void ShowActions()
    {
		menuCG.blocksRaycasts = true;
	}
}
