/*
 * Middleware that passes each action down the rest of the chain, including the store callbacks,
 * before letting every saga added with Run handle it. It returns the chain's result unchanged.
 */
using System.Collections.Generic;

namespace DraneTro.Arch.Flux
{
	public class SagaMiddleware : IMiddleware
	{
		private readonly List<FluxSaga> m_sagas;
		private Middleware m_next;

		public SagaMiddleware()
		{
			m_sagas = new List<FluxSaga>();
		}

		public void Run(FluxSaga saga)
		{
			m_sagas.Add(saga);
		}

		Middleware IMiddleware.Apply(IMiddlewareContext context, Middleware next)
		{
			m_next = next;
			return new Middleware(RunSagas);
		}

		private object RunSagas(IAction action)
		{
			var result = m_next.Invoke(action);

			for (var i = 0; i < m_sagas.Count; i++)
			{
				m_sagas[i].HandleAction(action);
			}

			return result;
		}
	}
}
