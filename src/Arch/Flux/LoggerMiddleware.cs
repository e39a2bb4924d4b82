namespace DraneTro.Arch.Flux
{
	public class LoggerMiddleware : IMiddleware
	{
		private Middleware m_next;

		/// <summary>
		/// Logs each action's full type name, then passes it on.
		/// </summary>
		Middleware IMiddleware.Apply(IMiddlewareContext context, Middleware next)
		{
			m_next = next;
			return new Middleware(Log);
		}

		private object Log(IAction action)
		{
			UnityEngine.Debug.Log(ActionHelpers.GetFullType(action));
			return m_next.Invoke(action);
		}
	}
}
