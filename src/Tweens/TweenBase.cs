using System;

namespace DraneTro.Tweens
{
	/// <summary>
	/// A tween runs once: it starts, advances with frame time, and then either completes or is
	/// canceled. A finished tween ignores Complete and Cancel.
	/// </summary>
	public abstract class TweenBase
	{
		public Action externStart;
		public Action externComplete;
		public Action externCancel;

		private bool m_started;
		private bool m_finished;

		internal bool finished { get { return m_finished; } }

		internal void Start()
		{
			if (m_started || m_finished) return;
			m_started = true;
			externStart.TryInvoke();
			OnStart();
		}

		/// <summary>
		/// Advances by dt and leaves in dt the time that was not used; completes the tween when it
		/// reaches its end.
		/// </summary>
		internal void Update(ref float dt)
		{
			if (m_finished) return;
			if (Advance(ref dt)) Finish(true);
		}

		/// <summary>
		/// Brings an unfinished tween to its end state, starting it first if it has not started.
		/// </summary>
		public void Complete()
		{
			if (m_finished) return;
			Start();
			if (m_finished) return;
			OnComplete();
			Finish(true);
		}

		public void Cancel()
		{
			if (m_finished) return;
			OnCancel();
			Finish(false);
		}

		private void Finish(bool completed)
		{
			if (m_finished) return;
			m_finished = true;
			if (completed) externComplete.TryInvoke();
			else externCancel.TryInvoke();
		}

		protected virtual void OnStart() { }

		/// <summary>
		/// Returns true once the tween has reached its end, with the unused time left in dt.
		/// </summary>
		protected abstract bool Advance(ref float dt);

		protected virtual void OnComplete() { }

		protected virtual void OnCancel() { }
	}
}
