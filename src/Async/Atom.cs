using System;
using System.Collections.Generic;

namespace DraneTro.Async
{
	public delegate T AtomPull<T>();

	/// <summary>
	/// Reading value or Get() inside a computed atom or a reaction makes that one depend on it.
	/// </summary>
	public interface IAtom<T>
	{
		T value { get; }
		T Get();
	}

	public interface IMutableAtom<T> : IAtom<T>
	{
		new T value { get; set; }
	}

	public static class Atom
	{
		/// <summary>
		/// A mutable atom; setting a value equal to the current one changes nothing.
		/// </summary>
		public static IMutableAtom<T> Value<T>(T value)
		{
			return new ValueAtom<T>(value);
		}

		/// <summary>
		/// A computed atom: it caches its value and computes it again on the next read after an
		/// atom it read has changed.
		/// </summary>
		public static IAtom<T> Func<T>(AtomPull<T> pull)
		{
			return new FuncAtom<T>(pull);
		}

		public static ReactionAtom Reaction(Action action)
		{
			return new ReactionAtom(action);
		}
	}

	internal sealed class ValueAtom<T> : IMutableAtom<T>
	{
		private readonly AtomNode m_node = new AtomNode(null);
		private T m_value;

		public ValueAtom(T value)
		{
			m_value = value;
		}

		public T value
		{
			get { return Get(); }
			set
			{
				if (EqualityComparer<T>.Default.Equals(m_value, value)) return;
				m_value = value;
				m_node.Changed();
			}
		}

		public T Get()
		{
			m_node.Read();
			return m_value;
		}
	}

	internal sealed class FuncAtom<T> : IAtom<T>
	{
		private readonly AtomPull<T> m_pull;
		private readonly AtomNode m_node;
		private T m_value;
		private bool m_dirty = true;

		public FuncAtom(AtomPull<T> pull)
		{
			m_pull = pull ?? throw new ArgumentNullException(nameof(pull));
			m_node = new AtomNode(Invalidate);
		}

		public T value
		{
			get { return Get(); }
		}

		public T Get()
		{
			m_node.Read();
			if (m_dirty)
			{
				// Cleared first, so a change made while computing is not lost.
				m_dirty = false;
				try
				{
					m_node.Track(() => m_value = m_pull());
				}
				catch
				{
					m_dirty = true;
					throw;
				}
			}
			return m_value;
		}

		private void Invalidate()
		{
			m_dirty = true;
			m_node.Changed();
		}
	}
}
