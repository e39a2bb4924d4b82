/*
 * Animation driver that staggers a view's appearance on its first render. It deactivates the
 * object and reactivates it when the tween asset's animation starts, after a delay proportional to
 * the child index. In every other case Show, like Hide, completes any running tween and defers to
 * the base driver. The tween asset gets its RectTransform and CanvasGroup targets through the
 * ITweenAssetInjector implementation, which throws for any other type.
 */
using System;
using DraneTro.Tweens;
using UnityEngine;
using DraneTro.Async;

namespace DraneTro.Arch.View.AnimationDrivers
{
	public class SequenceAnimationDriver : ViewAnimationDriver, ITweenAssetInjector
	{
		[Header("First Render")]
		public float m_firstRenderInterval = 0.05f;

		public RectTransform m_rectTransform;
		public CanvasGroup m_canvasGroup;

		public TweenAsset m_firstRenderAnimation;

		private TweenBase m_tween = Tween.idle();

		public override Future Show(IView view)
		{
			m_tween.Complete();

			if (ViewContext.FirstRender)
			{
				// Example: with the default 0.05 interval, the third child (index 2) gets a 0.1
				// delay before its animation.
				var interval = m_firstRenderInterval * ViewContext.ChildIndex;
				gameObject.SetActive(false);
				var customTween = m_firstRenderAnimation.CreateTween(this);
				customTween.externStart = () => gameObject.SetActive(true);
				var tween = Tween.sequence(Tween.delay(interval), customTween);
				return gameObject.StartTweenAsFuture(tween, ref m_tween);
			}

			return base.Show(view);
		}

		public override Future Hide(IView view)
		{
			m_tween.Complete();
			return base.Hide(view);
		}

		private void Awake()
		{
			if (m_rectTransform == null) m_rectTransform = GetComponent<RectTransform>();
			if (m_canvasGroup == null) m_canvasGroup = GetComponent<CanvasGroup>();
		}

		private void OnDisable()
		{
			m_tween.Cancel();
		}

		UnityEngine.Object ITweenAssetInjector.GetInjection<T>(string name)
		{
			var type = typeof(T);

			if (type == typeof(RectTransform) || type == typeof(Transform))
			{
				return m_rectTransform;
			}
			else if (type == typeof(CanvasGroup))
			{
				return m_canvasGroup;
			}
			else
			{
				throw new UnityEngine.UnityException("Unexpected type " + type.Name + " for " + name);
			}
		}
	}
}
