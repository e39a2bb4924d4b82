/*
 * Middleware that wraps the rest of the chain in a try/catch and returns, as the dispatch result,
 * whatever the handler makes of any thrown exception.
 */
using System;

namespace DraneTro.Arch.Flux
{
	public class ExceptionHandleMiddleware : IMiddleware
	{
		private readonly Func<Exception, object> m_handler;
		private Middleware m_next;

		public ExceptionHandleMiddleware(Func<Exception, object> handler)
		{
			if (handler == null)
				throw new ArgumentNullException("handler");
			m_handler = handler;
		}

		public Middleware Apply(IMiddlewareContext context, Middleware next)
		{
			// next is kept in a field that Handle reads on each dispatch.
			m_next = next;
			return new Middleware(Handle);
		}

		private object Handle(IAction action)
		{
			try
			{
				return m_next.Invoke(action);
			}
			catch (Exception ex)
			{
				return m_handler.Invoke(ex);
			}
		}
	}
}
