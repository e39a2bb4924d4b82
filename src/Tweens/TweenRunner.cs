using System.Collections.Generic;
using UnityEngine;

namespace DraneTro.Tweens
{
	public enum TweenStartMode
	{
		Immediate
	}

	public static class TweenExtensions
	{
		/// <summary>
		/// Starts the tween at once; it then advances every frame from one hidden runner object,
		/// so it runs even while go is inactive.
		/// </summary>
		public static void StartTween(this GameObject go, TweenBase tween, TweenStartMode mode = default(TweenStartMode))
		{
			tween.Start();
			TweenRunner.Add(tween);
		}
	}

	internal sealed class TweenRunner : MonoBehaviour
	{
		private static TweenRunner s_instance;

		private readonly List<TweenBase> m_tweens = new List<TweenBase>();

		public static void Add(TweenBase tween)
		{
			if (s_instance == null)
			{
				var go = new GameObject("TweenRunner");
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<TweenRunner>();
			}
			s_instance.m_tweens.Add(tween);
		}

		private void Update()
		{
			foreach (var tween in m_tweens.ToArray())
			{
				var dt = Time.deltaTime;
				tween.Update(ref dt);
			}
			m_tweens.RemoveAll(tween => tween.finished);
		}
	}
}
