/*
 * Base class for stores. The constructor registers Reduce with the dispatcher, so every action
 * dispatched after construction reaches the subclass. It keeps the returned token, which other
 * callbacks can pass to WaitFor to run this store first.
 */
using System;

namespace DraneTro.Arch.Flux
{
	public abstract class FluxStore : IStore
	{
		private readonly string m_dispatchToken;

		private readonly IDispatcher m_dispatcher;

		public string dispatchToken { get { return m_dispatchToken; } }

		public IDispatcher dispatcher { get { return m_dispatcher; } }

		public FluxStore(IDispatcher dispatcher)
		{
			if (dispatcher == null)
				throw new ArgumentNullException("dispatcher");

			m_dispatcher = dispatcher;
			m_dispatchToken = dispatcher.Register(Reduce);
		}

		protected abstract void Reduce(IAction action);
	}
}
