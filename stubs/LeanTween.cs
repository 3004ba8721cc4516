// Stand-in for the LeanTween tweening library: linear tweens advanced once a frame by a driver
// behaviour the stand-in creates (again after a scene load), on scaled or unscaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vector4 = System.Numerics.Vector4;

public class LTDescr
{
	public int id;
	internal GameObject target;
	internal float time, delay, elapsed;
	internal bool begun, ignoreTimeScale, pingPong, clamp, completeOnRepeat, back;
	internal Func<Vector4> get;
	internal Action<Vector4> set;
	internal Vector4 from, to;
	Action<float> onUpdate;
	Action onComplete;

	public LTDescr setLoopPingPong() { pingPong = true; return this; }
	public LTDescr setLoopClamp() { clamp = true; return this; }
	public LTDescr setOnUpdate(Action<float> f) { onUpdate = f; return this; }
	public LTDescr setOnComplete(Action f) { onComplete = f; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }
	public LTDescr setOnCompleteOnRepeat(bool complete) { completeOnRepeat = complete; return this; }
	public LTDescr setDelay(float seconds) { delay = seconds; return this; }
	public LTDescr setTo(Vector3 to) { this.to = new Vector4(to.x, to.y, to.z, 0); return this; }

	/// <summary>Advances one frame; false once the tween is over.</summary>
	internal bool Step()
	{
		if (target is not null && !target)
			return false;
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 1e-4f)
		{
			delay -= dt;
			return true;
		}
		if (!begun)
		{
			begun = true;
			if (get != null)
				from = get();
		}
		elapsed += dt;
		bool end = elapsed >= time - 1e-4f;
		Vector4 v = Vector4.Lerp(back ? to : from, back ? from : to, end ? 1 : elapsed / time);
		set?.Invoke(v);
		onUpdate?.Invoke(v.X);
		if (!end)
			return true;
		if (pingPong || clamp)
		{
			elapsed = 0;
			back = pingPong && !back;
			if (completeOnRepeat)
				onComplete?.Invoke();
			return true;
		}
		onComplete?.Invoke();
		return false;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static int lastId;
	static Driver driver;

	class Driver : MonoBehaviour
	{
		void Update()
		{
			foreach (LTDescr d in tweens.ToArray())
				if (tweens.Contains(d) && !d.Step())
					tweens.Remove(d);
		}

		void OnDestroy() => tweens.Clear();
	}

	static Vector4 V(float x) => new Vector4(x, 0, 0, 0);
	static Vector4 V(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);

	static LTDescr Add(GameObject target, float time, Func<Vector4> get, Action<Vector4> set, Vector4 to)
	{
		if (!driver)
			driver = new GameObject("LeanTween").AddComponent<Driver>();
		LTDescr d = new LTDescr { id = ++lastId, target = target, time = time, get = get, set = set, to = to };
		tweens.Add(d);
		return d;
	}

	public static LTDescr alpha(RectTransform rt, float to, float time)
	{
		Image image = rt.GetComponent<Image>();
		return Add(rt.gameObject, time, () => V(image.color.a), v => image.color = new Color(image.color.r, image.color.g, image.color.b, v.X), V(to));
	}

	public static LTDescr value(float from, float to, float time)
	{
		LTDescr d = Add(null, time, null, null, V(to));
		d.from = V(from);
		return d;
	}

	public static LTDescr moveX(GameObject go, float to, float time) =>
		Add(go, time, () => V(go.transform.position.x), v => go.transform.position = new Vector3(v.X, go.transform.position.y, go.transform.position.z), V(to));

	public static LTDescr moveY(RectTransform rt, float to, float time) =>
		Add(rt.gameObject, time, () => V(rt.anchoredPosition.y), v => rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, v.X), V(to));

	public static LTDescr move(GameObject go, Vector3 to, float time) =>
		Add(go, time, () => V(go.transform.position), v => go.transform.position = new Vector3(v.X, v.Y, v.Z), V(to));

	public static LTDescr rotateY(GameObject go, float to, float time) =>
		Add(go, time, () => V(go.transform.eulerAngles.y), v => go.transform.eulerAngles = new Vector3(go.transform.eulerAngles.x, v.X, go.transform.eulerAngles.z), V(to));

	/// <summary>Turns by the angle about the world axis, from the rotation it had when it began.</summary>
	public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time)
	{
		Quaternion start = Quaternion.identity;
		return Add(go, time, () => { start = go.transform.rotation; return V(0); }, v => go.transform.rotation = Quaternion.AngleAxis(v.X, axis) * start, V(add));
	}

	public static LTDescr alphaCanvas(CanvasGroup cg, float to, float time) =>
		Add(cg.gameObject, time, () => V(cg.alpha), v => cg.alpha = v.X, V(to));

	public static LTDescr color(GameObject go, Color to, float time)
	{
		Material m = go.GetComponent<Renderer>().material;
		return Add(go, time, () => new Vector4(m.color.r, m.color.g, m.color.b, m.color.a), v => m.color = new Color(v.X, v.Y, v.Z, v.W), new Vector4(to.r, to.g, to.b, to.a));
	}

	public static LTDescr delayedCall(GameObject go, float time, Action callback) => Add(go, time, null, null, default).setOnComplete(callback);

	public static LTDescr descr(int id) => tweens.Find(d => d.id == id);
	public static bool isTweening(GameObject go) => tweens.Exists(d => ReferenceEquals(d.target, go));
	public static void cancel(GameObject go) => tweens.RemoveAll(d => ReferenceEquals(d.target, go));
	public static void cancelAll() => tweens.Clear();
}
