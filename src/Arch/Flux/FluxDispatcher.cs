/*
 * A Flux dispatcher. Stores register callbacks and get string tokens back. Each dispatched action
 * first passes through the middleware chain built in the constructor, whose innermost step calls
 * every registered callback once. The dispatch ID goes up by one per dispatch; a callback whose
 * pendingID equals the current ID has already been started. This lets WaitFor run other callbacks
 * early without running any of them twice.
 */
using System;
using System.Collections.Generic;

namespace DraneTro.Arch.Flux
{
	public class FluxDispatcher : IDispatcher
	{
		private const string PREFIX = "ID_";

		private readonly Dictionary<string, CallbackData> m_callbacks;

		private readonly Middleware m_dispatch;

		public bool isDispatching { get { return m_isDispatching; } }

		private bool m_isDispatching;

		private ulong m_lastID;

		IAction m_pendingPayload;

		private uint m_dispatchID;

		public FluxDispatcher(MiddlewareBuilder middleware)
		{
			m_callbacks = new Dictionary<string, CallbackData>();
			m_isDispatching = false;
			// Tokens start at ID_1 and are never reused, even after Uregister.
			m_lastID = 1;
			m_dispatchID = 1;
			m_dispatch = middleware(new MiddlewareContext(this), DispatchInternal);
		}

		public string Register(Action<IAction> callback)
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			var token = PREFIX + (m_lastID++);
			// pendingID is stamped with the current dispatch ID; StartDispatching increments that
			// ID before calling callbacks, so the new callback runs on the next dispatch.
			m_callbacks.Add(token, new CallbackData
			{
				callback = callback,
				handleID = m_dispatchID,
				pendingID = m_dispatchID,
			});
			return token;
		}

		public void Uregister(string dispatchToken)
		{
			if (dispatchToken == null)
				throw new ArgumentNullException("dispatchToken");

			m_callbacks.Remove(dispatchToken);
		}

		public void WaitFor(params string[] dispatchTokens)
		{
			if (dispatchTokens == null)
				throw new ArgumentNullException("dispatchTokens");

			for (var i = 0; i < dispatchTokens.Length; i++)
			{
				var token = dispatchTokens[i];

				CallbackData data;
				m_callbacks.TryGetValue(token, out data);

				// A token with no callback, and a callback already taken during this dispatch,
				// whether finished or still running, are skipped.
				if (data == null || data.pendingID == m_dispatchID)
					continue;

				// Outside a dispatch every callback's pendingID already equals the current ID, so
				// WaitFor then does nothing.
				InvokeCallback(data);
			}
		}

		public object Dispatch(IAction payload)
		{
			if (payload == null)
				throw new ArgumentNullException("payload");

			return m_dispatch(payload);
		}

		private object DispatchInternal(IAction payload)
		{
			StartDispatching(payload);

			try
			{
				foreach (var kv in m_callbacks)
				{
					var data = kv.Value;

					if (data.pendingID == m_dispatchID)
						continue;

					InvokeCallback(data);
				}

				return null;
			}
			finally
			{
				// Runs even when a callback throws, so the payload and dispatching flag are always
				// cleared.
				StopDispatching();
			}
		}

		private void InvokeCallback(CallbackData data)
		{
			// pendingID is set before the call, so a WaitFor that cycles back to this callback
			// skips it instead of recursing; handleID is set only after the callback returns.
			data.pendingID = m_dispatchID;
			data.callback(m_pendingPayload);
			data.handleID = m_dispatchID;
		}
		
		private void StartDispatching(IAction payload)
		{
			m_pendingPayload = payload;
			m_isDispatching = true;
			m_dispatchID += 1;
		}

		private void StopDispatching()
		{
			m_pendingPayload = null;
			m_isDispatching = false;
		}

		private class MiddlewareContext : IMiddlewareContext
		{
			public IDispatcher dispatcher { get; private set; }

			public MiddlewareContext(IDispatcher dispatcher)
			{
				this.dispatcher = dispatcher;
			}
		}

		private class CallbackData
		{
			public Action<IAction> callback;
			public uint handleID;
			public uint pendingID;
		}
	}
}
