using UnityEngine;

namespace DraneTro.Tweens
{
	public interface ITweenAssetInjector
	{
		Object GetInjection<T>(string name);
	}

	/// <summary>
	/// Fades the injected CanvasGroup's alpha from m_from to m_to over m_duration seconds.
	/// </summary>
	[CreateAssetMenu(fileName = "Tween", menuName = "DraneTro/Tween", order = 10)]
	public class TweenAsset : ScriptableObject
	{
		[SerializeField] private float m_from = 0f;
		[SerializeField] private float m_to = 1f;
		[SerializeField] private float m_duration = 0.25f;

		public TweenBase CreateTween(ITweenAssetInjector injector)
		{
			var group = (CanvasGroup)injector.GetInjection<CanvasGroup>("canvasGroup");
			return new DurationTween(m_duration, k => group.alpha = m_from + (m_to - m_from) * k);
		}
	}
}
