using System;

namespace DraneTro.Tweens
{
	public static class Tween
	{
		/// <summary>
		/// Runs the tweens one after another and completes after the last.
		/// </summary>
		public static TweenBase sequence(params TweenBase[] tweens)
		{
			return new SequenceTween(tweens);
		}

		public static TweenBase delay(float seconds)
		{
			return new DurationTween(seconds);
		}

		/// <summary>
		/// A tween that does nothing and ends on its first frame.
		/// </summary>
		public static TweenBase idle()
		{
			return new DurationTween(0f);
		}

		private sealed class SequenceTween : TweenBase
		{
			private readonly TweenBase[] m_tweens;
			private int m_index;

			public SequenceTween(TweenBase[] tweens)
			{
				m_tweens = tweens;
			}

			protected override void OnStart()
			{
				if (m_tweens.Length > 0) m_tweens[0].Start();
			}

			protected override bool Advance(ref float dt)
			{
				while (m_index < m_tweens.Length)
				{
					var tween = m_tweens[m_index];
					tween.Update(ref dt);
					if (!tween.finished) return false;
					if (++m_index < m_tweens.Length) m_tweens[m_index].Start();
				}
				return true;
			}

			protected override void OnComplete()
			{
				for (; m_index < m_tweens.Length; m_index++)
				{
					m_tweens[m_index].Complete();
				}
			}

			protected override void OnCancel()
			{
				if (m_index < m_tweens.Length) m_tweens[m_index].Cancel();
			}
		}
	}

	/// <summary>
	/// Runs for duration seconds of frame time, reporting its progress from 0 to 1.
	/// </summary>
	internal sealed class DurationTween : TweenBase
	{
		private readonly float m_duration;
		private readonly Action<float> m_progress;
		private float m_elapsed;

		public DurationTween(float duration, Action<float> progress = null)
		{
			m_duration = duration;
			m_progress = progress;
		}

		protected override void OnStart()
		{
			m_progress.TryInvoke(0f);
		}

		protected override bool Advance(ref float dt)
		{
			m_elapsed += dt;
			var done = m_elapsed >= m_duration;
			dt = done ? m_elapsed - m_duration : 0f;
			m_progress.TryInvoke(done ? 1f : m_elapsed / m_duration);
			return done;
		}

		protected override void OnComplete()
		{
			m_progress.TryInvoke(1f);
		}
	}
}
