// Stand-in for Unity's object model: Object (destroyed objects equal null and are false), GameObject,
// Component, Transform with a parent hierarchy, MonoBehaviour with coroutines, and the attributes the
// scripts carry. Scenes, messages and frames are run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool dead;
		internal virtual bool Alive => !dead;

		public static implicit operator bool(Object o) => o is not null && o.Alive;
		public static bool operator ==(Object a, Object b)
		{
			bool x = a, y = b;
			return x && y ? ReferenceEquals(a, b) : x == y;
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		/// <summary>
		/// Only a GameObject can be cloned in this stub: any other Object, such as a component,
		/// fails the cast and throws, whereas Unity also clones a component together with its
		/// GameObject.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			GameObject go = (GameObject)(Object)original;
			return (T)(Object)Engine.Clone(go, position, rotation);
		}

		/// <summary>At the end of this frame, or t seconds of game time later.</summary>
		public static void Destroy(Object obj, float t = 0)
		{
			// Any Object that is not a GameObject is ignored here, so destroying a component does
			// nothing, unlike Unity, which removes that component.
			if (obj is GameObject go)
				Engine.dying.Add((go, Time.time + t));
		}

		public static T FindObjectOfType<T>() where T : Object => Engine.Live().OfType<T>().FirstOrDefault();
	}

	public class GameObject : Object
	{
		public Transform transform { get; }
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;
		internal bool inScene = true;
		internal List<Component> components = new List<Component>();

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			this.components.Add(transform);
			Engine.objects.Add(this);
			foreach (Type t in components.Where(t => t != typeof(RectTransform)))
				Add(t);
		}

		public bool activeInHierarchy => Alive && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)Add(typeof(T));

		internal Component Add(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!Engine.loading && inScene && activeInHierarchy)
				Engine.Enable(c);
			return c;
		}

		public void SetActive(bool value)
		{
			if (value == activeSelf)
				return;
			if (!value && !Engine.loading)
				Engine.Deactivate(this);
			activeSelf = value;
			if (value && !Engine.loading)
				Engine.Activate(this);
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>This object's and its active children's, depth first; none from inactive objects.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}

		void Collect<T>(List<T> found)
		{
			if (!activeInHierarchy)
				return;
			found.AddRange(components.OfType<T>());
			foreach (Transform child in transform.children)
				child.gameObject.Collect(found);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
				if (t.GetComponent<T>() is T c)
					return c;
			return default;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Alive => gameObject.Alive;
		internal bool awoken, started;

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Transform : Component
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent => parentTransform;
		public Transform root => parentTransform == null ? this : parentTransform.root;
		public int childCount => children.Count;

		/// <summary>Keeps the local position and rotation, now relative to the new parent.</summary>
		public void SetParent(Transform newParent)
		{
			// Unity's one-argument SetParent keeps the world position instead and changes the
			// local values to match.
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation
		{
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self) =>
			rotation = relativeTo == Space.Self ? rotation * Quaternion.Euler(eulers) : Quaternion.Euler(eulers) * rotation;
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, null, routine);

		public void StartCoroutine(string methodName, object value = null)
		{
			var method = Engine.Find(GetType(), methodName);
			Engine.StartCoroutine(this, methodName, (IEnumerator)method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value }));
		}

		public void StopCoroutine(string methodName) =>
			Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.name == methodName);
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public enum Space { World, Self }

	/// <summary>
	/// The type given is dropped, so nothing can add the required component, unlike Unity, which
	/// adds it when the script is added.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	public class HideInInspector : Attribute { }
}
