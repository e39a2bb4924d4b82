using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraneTro.Async
{
	/// <summary>
	/// Dependency bookkeeping shared by all atoms: who read whom, the current observer, and the
	/// queue of stale reactions waiting for the next frame.
	/// </summary>
	internal sealed class AtomNode
	{
		private static AtomNode s_current;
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
			foreach (var observer in observers)
				observer.m_invalidate();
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

		/// <summary>
		/// Queues a reaction that has gone stale; it runs on the next frame, after the writing
		/// code has returned.
		/// </summary>
		public static void Schedule(ReactionAtom reaction)
		{
			s_pending.Enqueue(reaction);
			AtomRunner.Ensure();
		}

		/// <summary>
		/// Runs the stale reactions until none is left, including those that the runs make stale.
		/// After a throw the rest wait for the next frame.
		/// </summary>
		public static void RunPending()
		{
			while (s_pending.Count > 0)
				s_pending.Dequeue().RunIfStale();
		}
	}

	internal sealed class AtomRunner : MonoBehaviour
	{
		private static AtomRunner s_instance;

		public static void Ensure()
		{
			if (s_instance != null) return;
			var go = new GameObject("AtomRunner");
			DontDestroyOnLoad(go);
			s_instance = go.AddComponent<AtomRunner>();
		}

		private void Update()
		{
			AtomNode.RunPending();
		}
	}
}
