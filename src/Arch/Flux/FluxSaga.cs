/*
 * Base class for sagas that react to actions after dispatch. Subclasses register typed callbacks
 * with TakeEvery. HandleAction, called by SagaMiddleware, offers each action to every handler in
 * the order they were registered.
 */
using System;
using System.Collections.Generic;

namespace DraneTro.Arch.Flux
{
	public abstract class FluxSaga
	{
		private readonly List<IHandler> m_handlers;
		private readonly IDispatcher m_dispatcher;

		public IDispatcher dispatcher { get { return m_dispatcher; } }

		public FluxSaga(IDispatcher dispatcher)
		{
			if (dispatcher == null)
				throw new ArgumentNullException("dispatcher");
			m_dispatcher = dispatcher;
			m_handlers = new List<IHandler>();
		}

		protected void TakeEvery<TAction>(Action<TAction> callback)
			where TAction : class, IAction
		{
			if (callback == null)
				throw new ArgumentNullException("callback");

			m_handlers.Add(new TakeEveryHandler<TAction>(callback));
		}

		internal void HandleAction(IAction action)
		{
			for (var i = 0; i < m_handlers.Count; i++)
			{
				m_handlers[i].Handle(action);
			}
		}

		private interface IHandler
		{
			void Handle(IAction action);
		}

		private sealed class TakeEveryHandler<TAction> : IHandler
			where TAction : class, IAction
		{
			private readonly Action<TAction> m_callback;

			public TakeEveryHandler(Action<TAction> callback)
			{
				m_callback = callback;
			}

			public void Handle(IAction action)
			{
				// Actions that are not a TAction are ignored; subclasses of TAction still match.
				var typedAction = action as TAction;
				if (typedAction != null)
				{
					m_callback.Invoke(typedAction);
				}
			}
		}
	}
}
