using System;

namespace DraneTro.Async
{
	/// <summary>
	/// Runs its action on Update, then again on the next frame after something it read changes,
	/// once however many changes were made; never inside the write. It does not run when made,
	/// and a change made by its own action does not run it again.
	/// </summary>
	public sealed class ReactionAtom
	{
		private readonly Action m_action;
		private readonly AtomNode m_node;
		private bool m_linked;
		private bool m_stale;

		public ReactionAtom(Action action)
		{
			m_action = action ?? throw new ArgumentNullException(nameof(action));
			m_node = new AtomNode(Invalidate);
		}

		/// <summary>
		/// Runs the action when forced, when it has not run since it was made or unlinked, or when
		/// something it read has changed.
		/// </summary>
		public void Update(bool force = false)
		{
			if (force || !m_linked || m_stale) Run();
		}

		/// <summary>
		/// Drops what it depends on, so changes no longer run it until the next Update.
		/// </summary>
		public void Unlink()
		{
			m_node.Unlink();
			m_linked = false;
			m_stale = false;
		}

		internal void RunIfStale()
		{
			if (m_stale) Run();
		}

		private void Run()
		{
			m_linked = true;
			m_stale = false;
			m_node.Track(m_action);
		}

		private void Invalidate()
		{
			if (m_stale || m_node.isCurrent) return;
			m_stale = true;
			AtomNode.Schedule(this);
		}
	}
}
