/*
 * A menu that, once its fade-in completes, loads build index 1 asynchronously and fills loadingBar
 * with the load progress.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class LoadingMenu : BaseMenu
{
	public Image loadingBar;
		
	void Start () 
	{
		menuCG = GetComponent<CanvasGroup>();
	}

	public override void Show()
    {
		base.Show();
		
	}

	protected override void ShowActions()
	{
		base.ShowActions();
		StartCoroutine(LoadLevelAsync(1));
	}

	IEnumerator LoadLevelAsync(int index)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync(index);
		while (!operation.isDone)
		{
			// Unity reports at most 0.9 until the scene activates, so a progress of 0.45 shows as
			// a half-full bar.
			float progress = Mathf.Clamp01(operation.progress / 0.9f);
			loadingBar.fillAmount = progress;
			yield return null;
		}
	}
}
