// Stand-in for the Unity engine: objects, components, behaviours and transforms, holding only the
// members that the game's scripts and the example host call. It is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>Copies an object with its children and components; fields of the copies that
		/// point at the original's objects or components point at the copy's.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var source = (GameObject)original;
			var copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					Remap(pair.Value, map);
			Engine.AwakeTree(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b)
					b.awoken = b.started = false;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (var child in source.transform.children.ToList())
				CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void Remap(Object clone, Dictionary<Object, Object> map)
		{
			for (var t = clone.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var value = f.GetValue(clone);
					if (value is Object o && map.TryGetValue(o, out var mapped))
						f.SetValue(clone, mapped);
					else if (value is Array a)
					{
						a = (Array)a.Clone();
						for (int i = 0; a.Rank == 1 && i < a.Length; i++)
							if (a.GetValue(i) is Object e && map.TryGetValue(e, out var m))
								a.SetValue(m, i);
						f.SetValue(clone, a);
					}
				}
		}

		/// <summary>Takes effect at the end of the frame; a destroyed behaviour gets no more messages
		/// or Invokes.</summary>
		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
			Engine.destroyQueue.Add(obj);
		}

		internal bool destroyed;
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		/// <summary>Awake comes at once to behaviours that this makes active in the hierarchy for the
		/// first time.</summary>
		public void SetActive(bool value)
		{
			activeSelf = value;
			Engine.AwakeTree(this);
		}

		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(o => o.name == name);

		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(o => o.tag == tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time);

		public static void print(object message) => Debug.Log(message);
	}

	/// <summary>Positions add up along the parents; rotation turns only what it is asked of
	/// (rotation and scale do not move children).</summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		/// <summary>Setting it keeps the world position, as the engine does.</summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				var world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Quaternion rotation => parent == null ? localRotation : parent.rotation * localRotation;

		public Vector3 localEulerAngles
		{
			get => localRotation.eulerAngles;
			set => localRotation = Quaternion.Euler(value.x, value.y, value.z);
		}

		public Transform GetChild(int index) => children[index];

		public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);

		public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
	}
}
