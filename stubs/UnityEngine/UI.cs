// Plain stand-in for Unity's UnityEvent, UIBehaviour, ScrollRect, Button and Assert members
// that DraneTro calls, since Unity isn't on this machine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Listeners added at run time are not serialized, so a copied event starts without them.
	/// </summary>
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] private List<UnityAction> m_calls = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_calls.Add(call);
		}

		public void Invoke()
		{
			foreach (var call in m_calls.ToArray()) call();
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		[NonSerialized] private List<UnityAction<T0>> m_calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_calls.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (var call in m_calls.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake()
		{
		}

		protected virtual void OnEnable()
		{
		}

		protected virtual void OnDisable()
		{
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// The viewport is this object's own RectTransform; the content is taken as anchored at the
	/// top left, so it moves up (positive y) and left (negative x) as it scrolls.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2>
		{
		}

		[SerializeField] private RectTransform m_content;
		[SerializeField] private ScrollRectEvent m_onValueChanged = new ScrollRectEvent();

		public RectTransform content { get { return m_content; } set { m_content = value; } }
		public ScrollRectEvent onValueChanged { get { return m_onValueChanged; } }

		public float horizontalNormalizedPosition
		{
			get
			{
				var range = Range();
				return range.x > 0f ? 0f - m_content.anchoredPosition.x / range.x : 0f;
			}
			set { Move(0, 0f - value * Range().x); }
		}

		public float verticalNormalizedPosition
		{
			get
			{
				var range = Range();
				return range.y > 0f ? 1f - m_content.anchoredPosition.y / range.y : 1f;
			}
			set { Move(1, (1f - value) * Range().y); }
		}

		// How far the content can move: its size minus the viewport's, at least zero.
		private Vector2 Range()
		{
			if (m_content == null) return Vector2.zero;
			var viewport = transform as RectTransform;
			var size = m_content.rect.size - (viewport != null ? viewport.rect.size : Vector2.zero);
			return new Vector2(Mathf.Max(size.x, 0f), Mathf.Max(size.y, 0f));
		}

		private void Move(int axis, float position)
		{
			if (m_content == null) return;
			var anchored = m_content.anchoredPosition;
			if (axis == 0) anchored.x = position;
			else anchored.y = position;
			m_content.anchoredPosition = anchored;
			m_onValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition));
		}
	}

	public class Button : UIBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		[SerializeField] private ButtonClickedEvent m_onClick = new ButtonClickedEvent();

		/// <summary>
		/// The host clicks the button by calling onClick.Invoke().
		/// </summary>
		public ButtonClickedEvent onClick { get { return m_onClick; } }
	}
}

namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
