// Plain stand-in for Unity's component members that DraneTro calls (Component, Behaviour,
// MonoBehaviour, Transform, RectTransform, CanvasGroup), since Unity isn't on this machine.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool m_enabled = true;
		private bool m_awoken;
		// True between the OnEnable and the OnDisable message.
		private bool m_live;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				if (!gameObject.activeInHierarchy) return;
				if (value) Activate();
				else Deactivate();
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_enabled && gameObject.activeInHierarchy; }
		}

		internal void Activate()
		{
			if (!gameObject.activeInHierarchy) return;
			if (!m_awoken)
			{
				m_awoken = true;
				Serializer.Send(this, "Awake");
			}
			if (m_enabled && !m_live && gameObject.activeInHierarchy)
			{
				m_live = true;
				Serializer.Send(this, "OnEnable");
			}
		}

		internal void Deactivate()
		{
			if (!m_live) return;
			m_live = false;
			Serializer.Send(this, "OnDisable");
		}
	}

	/// <summary>
	/// Awake, OnEnable, OnDisable and Update are found by name on the subclass, at any access.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_alpha = 1f;

		public float alpha
		{
			get { return m_alpha; }
			set { m_alpha = value; }
		}
	}

	public class Transform : Component
	{
		private Transform m_parent;
		private readonly List<Transform> m_children = new List<Transform>();

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_parent; }
		}

		public int childCount
		{
			get { return m_children.Count; }
		}

		public Transform GetChild(int index)
		{
			return m_children[index];
		}

		/// <summary>
		/// Moves this transform under parent (null: the root); raises the enable or disable
		/// messages when that changes whether the object is active in hierarchy.
		/// </summary>
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			for (var t = parent; t != null; t = t.m_parent)
			{
				if (t == this)
				{
					Debug.LogError("Cannot make a transform a child of itself or of its descendants", this);
					return;
				}
			}
			var was = gameObject.activeInHierarchy;
			Link(parent);
			var now = gameObject.activeInHierarchy;
			if (was != now) gameObject.Propagate(now);
		}

		internal void Link(Transform parent)
		{
			if (m_parent == parent) return;
			if (m_parent != null) m_parent.m_children.Remove(this);
			m_parent = parent;
			if (parent != null) parent.m_children.Add(this);
		}
	}

	public sealed class RectTransform : Transform
	{
		[SerializeField] private Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] private Vector2 m_sizeDelta;
		[SerializeField] private Vector2 m_anchoredPosition;

		internal RectTransform()
		{
		}

		public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; } }
		public Vector2 pivot { get { return m_pivot; } set { m_pivot = value; } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; } }
		public Vector2 anchoredPosition { get { return m_anchoredPosition; } set { m_anchoredPosition = value; } }

		/// <summary>
		/// Size is sizeDelta plus the parent RectTransform's size times the anchor spread; the
		/// origin sits at minus pivot times size.
		/// </summary>
		public Rect rect
		{
			get
			{
				var parentRect = parent as RectTransform;
				var parentSize = parentRect != null ? parentRect.rect.size : Vector2.zero;
				var width = m_sizeDelta.x + parentSize.x * (m_anchorMax.x - m_anchorMin.x);
				var height = m_sizeDelta.y + parentSize.y * (m_anchorMax.y - m_anchorMin.y);
				return new Rect(-m_pivot.x * width, -m_pivot.y * height, width, height);
			}
		}
	}
}
