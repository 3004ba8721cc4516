// Stand-in for UnityEngine.UI, UnityEngine.EventSystems and UnityEngine.SceneManagement: UI widgets as
// plain state the Host shows, the drag event data, and scene loads run by Engine at the end of a frame.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
		public float fillAmount = 1;
		public Color color = Color.white;
	}

	public class Button : Component
	{
		public Image image;
	}

	public class Outline : Component
	{
		public Color effectColor = Color.black;
	}

	public class CanvasScaler : Component
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 delta;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public int buildIndex;
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { buildIndex = Engine.sceneIndex };

		/// <summary>At the end of this frame every scene object is destroyed and the scene's builder runs.</summary>
		public static void LoadScene(int sceneBuildIndex) => Engine.pendingScene = sceneBuildIndex;

		/// <summary>Progress rises over a few frames to 0.9, then the scene loads and isDone is set.</summary>
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
			Engine.loadingScene = new AsyncOperation { index = sceneBuildIndex };
	}
}
