/*
 * Adds tween-driven show and hide to a view, falling back to the base behaviour when no tween
 * asset is assigned. Tweens are built from assets that pull their targets through GetInjection,
 * and both directions pass the same m_tween field by ref.
 */
using System;
using DraneTro.Async;
using DraneTro.Tweens;
using UnityEngine;
using UnityEngine.Events;

namespace DraneTro.Arch.View
{
    public abstract class UIAnimatedView<TModel> :
            UIView<TModel>,
            IAnimatedView,
            ITweenAssetInjector
    {
        [Header("Animation")]
        [SerializeField] private RectTransform m_rectTransform;
        [SerializeField] private CanvasGroup m_canvasGroup;
        [SerializeField] private TweenAsset m_showAnimation;
        [SerializeField] private TweenAsset m_hideAnimation;

        [SerializeField] private ViewShownEvent m_onShown;
        
        private TweenBase m_tween;

        public sealed override Future Show()
        {
            // The shown event fires at the start, before any animation runs.
            m_onShown.Invoke(true);
            if (m_showAnimation == null)
                return base.Show();
            var tween = m_showAnimation.CreateTween(this);
            // Activation waits for the tween to start. On hide, deactivation waits for completion
            // so the animation stays visible.
            tween.externStart += () => gameObject.SetActive(true);
            return gameObject.StartTweenAsFuture(tween, ref m_tween);  
        }
        
        public sealed override Future Hide()
        {
            m_onShown.Invoke(false);
            if (m_hideAnimation == null)
                return base.Hide();
            var tween = m_hideAnimation.CreateTween(this);
            tween.externComplete += () => gameObject.SetActive(false);
            return gameObject.StartTweenAsFuture(tween, ref m_tween);
        }

        UnityEngine.Object ITweenAssetInjector.GetInjection<T>(string name)
        {
            var type = typeof(T);
            // Transform requests also get the RectTransform. Any other type throws, naming both
            // the type and the requested name.
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                return m_rectTransform;
            }
            
            if (type == typeof(CanvasGroup))
                return m_canvasGroup;
                
            throw new UnityException($"Unexpected type {type.Name} for {name}");
        }
    }
    
    [Serializable]
    public class ViewShownEvent : UnityEvent<bool> { }
}
