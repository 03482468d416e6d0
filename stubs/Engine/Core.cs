// Stand-in for the engine's object model (UnityEngine), not the real engine: game objects, components,
// transforms and behaviours as plain data, driven frame by frame by Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string _name;
		public virtual string name { get => _name; set => _name = value; }
		/// <summary>
		/// Only a null reference gives false here; Unity's operator also gives false for an object
		/// that was destroyed.
		/// </summary>
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null);

		public static Object[] FindObjectsOfType(Type type) => FindAll(type, false);
		public static T[] FindObjectsOfType<T>() where T : Object => FindAll(typeof(T), false).Cast<T>().ToArray();
		internal static Object[] FindAll(Type type, bool includeInactive)
		{
			var all = new List<Object>();
			foreach (var g in Engine.objects.ToList())
			{
				if (!includeInactive && !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) all.Add(g);
				all.AddRange(g.components.Where(type.IsInstanceOfType));
			}
			return all.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		bool _active = true;

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
			AddComponent(typeof(Transform));
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool active { get => activeInHierarchy; set => SetActive(value); }
		/// <summary>
		/// Neither branch calls OnEnable or OnDisable, which Unity sends here; activating only runs
		/// Awake for behaviours not yet awoken.
		/// </summary>
		public void SetActive(bool value)
		{
			_active = value;
			if (!value) Engine.StopInactiveCoroutines();
			else foreach (var mb in Engine.behaviours.ToList()) if (!mb.awoken && mb.gameObject.activeInHierarchy) Engine.Awake(mb);
		}

		/// <summary>
		/// This matches the whole name only; Unity also reads a name containing '/' as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb)
			{
				Engine.behaviours.Add(mb);
				if (activeInHierarchy) Engine.Awake(mb);
			}
			return c;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Collider collider => GetComponent<Collider>();
		public Renderer renderer => GetComponent<Renderer>();
		public GUITexture guiTexture => GetComponent<GUITexture>();
		public GUIText guiText => GetComponent<GUIText>();
		public Camera camera => GetComponent<Camera>();

		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (var mb in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(mb.GetType(), methodName, value);
				if (m == null) continue;
				received = true;
				if (Engine.Invoke(mb, m, value) is IEnumerator e) mb.StartCoroutine(e);
			}
			if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Renderer renderer => gameObject.renderer;
		public GUIText guiText => gameObject.guiText;
		public Camera camera => gameObject.camera;
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Transform : Component
	{
		Transform _parent;
		public Vector3 localPosition = Vector3.zero;
		Quaternion localRotation = Quaternion.identity;

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get => _parent;
			set
			{
				Vector3 pos = position; Quaternion rot = rotation;
				_parent = value;
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 position
		{
			// No scale is kept, so a parent's scale never enters this sum as it does in Unity.
			get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
			set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
		}
		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
		public Vector3 TransformDirection(Vector3 d) => rotation * d;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine, null);
		public Coroutine StartCoroutine_Auto(IEnumerator routine) => Engine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.Log("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			if (!gameObject.activeInHierarchy) return Engine.Start(this, null, methodName);
			return Engine.Invoke(this, m, value) is IEnumerator e ? Engine.Start(this, e, methodName) : null;
		}
		public void StopCoroutine(string methodName)
		{
			foreach (var c in Engine.coroutines) if (c.owner == this && c.methodName == methodName) c.done = true;
		}
		public void StopAllCoroutines()
		{
			foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
}
