using System;
using System.Collections.Generic;

namespace DraneTro.Async
{
	/// <summary>
	/// Dependency bookkeeping shared by all atoms: who read whom, the current observer, and the
	/// queue of reactions waiting for the outermost batch (a change or a reaction run) to end.
	/// </summary>
	internal sealed class AtomNode
	{
		private static AtomNode s_current;
		private static int s_batchDepth;
		private static readonly Queue<ReactionAtom> s_pending = new Queue<ReactionAtom>();

		private readonly HashSet<AtomNode> m_observers = new HashSet<AtomNode>();
		private readonly List<AtomNode> m_sources = new List<AtomNode>();
		private readonly Action m_invalidate;

		public AtomNode(Action invalidate)
		{
			m_invalidate = invalidate;
		}

		public bool isCurrent
		{
			get { return s_current == this; }
		}

		public void Read()
		{
			if (s_current != null && s_current != this && m_observers.Add(s_current))
				s_current.m_sources.Add(this);
		}

		public void Changed()
		{
			if (m_observers.Count == 0) return;
			var observers = new AtomNode[m_observers.Count];
			m_observers.CopyTo(observers);
			Batch(() =>
			{
				foreach (var observer in observers)
					observer.m_invalidate();
			});
		}

		/// <summary>
		/// Runs body with this node as the current observer, collecting its dependencies afresh.
		/// </summary>
		public void Track(Action body)
		{
			Unlink();
			var previous = s_current;
			s_current = this;
			try
			{
				body();
			}
			finally
			{
				s_current = previous;
			}
		}

		public void Unlink()
		{
			foreach (var source in m_sources)
				source.m_observers.Remove(this);
			m_sources.Clear();
		}

		public static void Schedule(ReactionAtom reaction)
		{
			s_pending.Enqueue(reaction);
		}

		/// <summary>
		/// Runs body, then, if it was the outermost batch, the pending reactions. After a throw
		/// the pending ones wait for the next outermost batch to end.
		/// </summary>
		public static void Batch(Action body)
		{
			s_batchDepth++;
			try
			{
				body();
			}
			finally
			{
				s_batchDepth--;
			}
			if (s_batchDepth > 0) return;

			s_batchDepth++;
			try
			{
				while (s_pending.Count > 0)
					s_pending.Dequeue().RunIfStale();
			}
			finally
			{
				s_batchDepth--;
			}
		}
	}
}
