using System;

namespace DraneTro.Async
{
	/// <summary>
	/// Outcome of an operation that settles once, as completed or failed. Callbacks added after
	/// it settled run at once; a null future returned by a body counts as completed.
	/// </summary>
	public sealed class Future
	{
		private bool m_done;
		private Exception m_exception;
		private Action m_callbacks;

		internal Future()
		{
		}

		public static Future Value()
		{
			return Settled(null);
		}

		/// <summary>
		/// Runs body at once; a throw becomes a failed future.
		/// </summary>
		public static Future Run(Action body)
		{
			try
			{
				body();
			}
			catch (Exception e)
			{
				return Settled(e);
			}
			return Value();
		}

		/// <summary>
		/// Runs body at once and follows the future it returns; a throw becomes a failed future.
		/// </summary>
		public static Future Run(Func<Future> body)
		{
			try
			{
				return body() ?? Value();
			}
			catch (Exception e)
			{
				return Settled(e);
			}
		}

		public static Future Sync(Action body)
		{
			return Run(body);
		}

		/// <summary>
		/// Completes when all have completed; fails with the first failure.
		/// </summary>
		public static Future All(Future[] futures)
		{
			if (futures == null) throw new ArgumentNullException(nameof(futures));
			var result = new Future();
			var pending = futures.Length;
			if (pending == 0) result.Settle(null);
			foreach (var f in futures)
			{
				var future = f ?? Value();
				future.OnSettled(() =>
				{
					if (result.m_done) return;
					if (future.m_exception != null) result.Settle(future.m_exception);
					else if (--pending == 0) result.Settle(null);
				});
			}
			return result;
		}

		/// <summary>
		/// Runs body after success; a failure passes on without running it.
		/// </summary>
		public Future Then(Action body)
		{
			return Chain(() => Run(body), false);
		}

		/// <summary>
		/// Runs body after success and follows the future it returns; a failure passes on
		/// without running it.
		/// </summary>
		public Future Then(Func<Future> body)
		{
			return Chain(body, false);
		}

		/// <summary>
		/// Runs body after success or failure, waits for the future it returns, then passes on
		/// this outcome; a failure of body's own replaces it.
		/// </summary>
		public Future WhenComplete(Func<Future> body)
		{
			return Chain(body, true);
		}

		/// <summary>
		/// True once settled, with exception null on success and the failure otherwise; false,
		/// with exception null, while pending.
		/// </summary>
		public bool TryGetOutcome(out Exception exception)
		{
			exception = m_exception;
			return m_done;
		}

		internal void Settle(Exception exception)
		{
			if (m_done) throw new InvalidOperationException("The future is already settled.");
			m_done = true;
			m_exception = exception;
			var callbacks = m_callbacks;
			m_callbacks = null;
			callbacks?.Invoke();
		}

		private static Future Settled(Exception exception)
		{
			var future = new Future();
			future.Settle(exception);
			return future;
		}

		private void OnSettled(Action callback)
		{
			if (m_done) callback();
			else m_callbacks += callback;
		}

		private Future Chain(Func<Future> body, bool onFailure)
		{
			var result = new Future();
			OnSettled(() =>
			{
				if (m_exception != null && !onFailure)
				{
					result.Settle(m_exception);
					return;
				}
				var next = Run(body);
				next.OnSettled(() => result.Settle(next.m_exception ?? m_exception));
			});
			return result;
		}
	}
}
