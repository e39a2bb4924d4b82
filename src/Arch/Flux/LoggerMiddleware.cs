namespace DraneTro.Arch.Flux
{
	public class LoggerMiddleware : IMiddleware
	{
		private Middleware m_next;

		/// <summary>
		/// Passes actions through untouched.
		/// </summary>
		Middleware IMiddleware.Apply(IMiddlewareContext context, Middleware next)
		{
			m_next = next;
			return next;
		}
	}
}
