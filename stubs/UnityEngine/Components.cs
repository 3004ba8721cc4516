// Stand-in for Unity's renderers, camera, audio, particles, animator, canvas group and the static
// services (Time, Input, Screen, Application, PlayerPrefs, Debug, ScreenCapture): plain state where a
// device or renderer would be; sounds, screenshots and logs go to Engine.log for the Host to show.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		/// <summary>Size of the drawn box before the transform's scale.</summary>
		public Vector3 size = Vector3.one;
		internal bool visible;
		Material own;
		public Material material => own ??= new Material();
		public Bounds bounds => new Bounds(transform.position, Vector3.Scale(size, transform.localScale));
	}

	public class SpriteRenderer : Renderer { }

	public class TrailRenderer : Component
	{
		public float time;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class Sprite : Object { }

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool blocksRaycasts = true;
	}

	/// <summary>Perspective, looking along +z.</summary>
	public class Camera : Component
	{
		public float fieldOfView = 60;
		public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault();

		float HalfHeight(float depth) => depth * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float aspect => Screen.width / (float)Screen.height;

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (2 * p.x - 1) * HalfHeight(p.z) * aspect, c.y + (2 * p.y - 1) * HalfHeight(p.z), c.z + p.z);
		}

		/// <summary>Whether the renderer's bounds overlap the view in x at their depth.</summary>
		internal bool Sees(Renderer r)
		{
			Bounds b = r.bounds;
			float depth = b.center.z - transform.position.z;
			return depth > 0 && Mathf.Abs(b.center.x - transform.position.x) < HalfHeight(depth) * aspect + b.size.x / 2;
		}
	}

	public class AudioSource : Component
	{
		public void Play() => Engine.Log("sound: " + name);
		public void Pause() => Engine.Log("paused: " + name);
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		public bool loop;
		bool playing;
		float startTime;

		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.playing = true;
				p.startTime = Time.time;
			}
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
				p.playing = false;
		}

		/// <summary>No particles are simulated, so there are none to clear.</summary>
		public void Clear(bool withChildren = true) { }

		public bool IsAlive(bool withChildren = true) =>
			Systems(withChildren).Any(p => p.playing && (p.loop || Time.time - p.startTime < p.duration));
	}

	public struct AnimatorStateInfo { }

	public class StateMachineBehaviour : Object
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>One state, entered while the animator is active; its behaviours hear the enter and exit.</summary>
	public class Animator : Component
	{
		public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
		bool inState;

		void OnEnable()
		{
			if (inState)
				return;
			inState = true;
			foreach (StateMachineBehaviour b in behaviours)
				b.OnStateEnter(this, default, 0);
		}

		void OnDisable()
		{
			if (!inState)
				return;
			inState = false;
			foreach (StateMachineBehaviour b in behaviours)
				b.OnStateExit(this, default, 0);
		}

		void OnDestroy() => OnDisable();
	}

	public class AsyncOperation
	{
		public float progress;
		public bool isDone;
		internal int index;
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1, time, unscaledDeltaTime;
	}

	public enum KeyCode { Mouse0 = 323, Mouse1 = 324 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		/// <summary>The Host's press: down for the next frame only.</summary>
		public static void Press(KeyCode key) => down.Add(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetMouseButtonDown(int button) => down.Contains(KeyCode.Mouse0 + button);
	}

	public static class Screen
	{
		public static int width = 1280, height = 720;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void Quit() => Engine.quit = true;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
	}

	public static class Debug
	{
		public static void Log(object message) => Engine.Log("log: " + message);
	}

	public static class ScreenCapture
	{
		/// <summary>Nothing is written; the file name is logged.</summary>
		public static void CaptureScreenshot(string filename, int superSize) => Engine.Log("screenshot: " + filename);
	}
}
