// Plain stand-in for Unity's Object, GameObject and ScriptableObject members that DraneTro
// calls, since Unity isn't on this machine. No scenes; Destroy only marks objects, which then read as null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int s_lastID;
		private readonly int m_instanceID = ++s_lastID;
		private string m_name = "";
		private bool m_destroyed;

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public int GetInstanceID()
		{
			return m_instanceID;
		}

		public static void DontDestroyOnLoad(Object target)
		{
		}

		/// <summary>
		/// Destroys at once, with no messages, where Unity waits for the frame's end; a GameObject
		/// takes its children with it, but its components still read as alive.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj == null) return;
			var gameObject = obj as GameObject;
			for (var i = 0; gameObject != null && i < gameObject.transform.childCount; i++)
				Destroy(gameObject.transform.GetChild(i).gameObject);
			obj.m_destroyed = true;
		}

		/// <summary>
		/// A GameObject or a component clones its whole GameObject hierarchy; any other object is
		/// cloned alone. Serialized fields are copied, references into the clone remapped.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				var copy = (Object)Serializer.New(original.GetType());
				map[original] = copy;
				Serializer.CopyFields(original, copy, map, 0);
				Serializer.FillNulls(copy, 0);
				copy.name = original.name + "(Clone)";
				Serializer.Send(copy, "Awake");
				Serializer.Send(copy, "OnEnable");
				return (T)copy;
			}
			var root = GameObject.CloneTree(source, map);
			foreach (var pair in map)
			{
				if (pair.Key is Component)
				{
					Serializer.CopyFields(pair.Key, pair.Value, map, 0);
					Serializer.FillNulls(pair.Value, 0);
				}
			}
			root.name = source.name + "(Clone)";
			root.transform.Link(parent);
			if (root.activeInHierarchy) root.Propagate(true);
			return (T)map[original];
		}

		public static implicit operator bool(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			return ReferenceEquals(a, b) || (!a && !b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return m_instanceID;
		}
	}

	public sealed class GameObject : Object
	{
		private readonly List<Component> m_components = new List<Component>();
		private bool m_active = true;

		public GameObject() : this("New Game Object")
		{
		}

		/// <summary>
		/// Listing RectTransform gives the object a RectTransform instead of a Transform.
		/// </summary>
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			var rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
			Attach(rect ? new RectTransform() : new Transform());
			foreach (var type in components)
			{
				if (!typeof(Transform).IsAssignableFrom(type)) AddComponent(type);
			}
		}

		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public bool activeSelf
		{
			get { return m_active; }
		}

		public bool activeInHierarchy
		{
			get
			{
				var parent = transform.parent;
				return m_active && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			var was = activeInHierarchy;
			m_active = value;
			if (was != activeInHierarchy) Propagate(!was);
		}

		public T GetComponent<T>()
		{
			foreach (var component in m_components)
			{
				if (component is T found) return found;
			}
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		private Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			Serializer.FillNulls(component, 0);
			if (component is Behaviour behaviour && activeInHierarchy) behaviour.Activate();
			return component;
		}

		private void Attach(Component component)
		{
			component.gameObject = this;
			m_components.Add(component);
			if (component is MonoBehaviour behaviour) Host.s_behaviours.Add(behaviour);
		}

		/// <summary>
		/// Raises the enable (or disable) messages on this object and its active descendants,
		/// after its active-in-hierarchy state changed.
		/// </summary>
		internal void Propagate(bool active)
		{
			foreach (var component in m_components.ToArray())
			{
				if (component is Behaviour behaviour)
				{
					if (active) behaviour.Activate();
					else behaviour.Deactivate();
				}
			}
			for (var i = 0; i < transform.childCount; i++)
			{
				var child = transform.GetChild(i).gameObject;
				if (child.m_active) child.Propagate(active);
			}
		}

		/// <summary>
		/// Builds the clone's objects and components (fields not yet copied), without messages
		/// and without a parent for the root; map receives original to copy.
		/// </summary>
		internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			var rect = source.transform is RectTransform;
			var copy = new GameObject(source.name, rect ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.m_active = source.m_active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			for (var i = 1; i < source.m_components.Count; i++)
			{
				var original = source.m_components[i];
				var component = (Component)Activator.CreateInstance(original.GetType(), true);
				copy.Attach(component);
				map[original] = component;
			}
			for (var i = 0; i < source.transform.childCount; i++)
			{
				CloneTree(source.transform.GetChild(i).gameObject, map).transform.Link(copy.transform);
			}
			return copy;
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var instance = (T)Activator.CreateInstance(typeof(T), true);
			Serializer.FillNulls(instance, 0);
			Serializer.Send(instance, "Awake");
			Serializer.Send(instance, "OnEnable");
			return instance;
		}
	}
}
