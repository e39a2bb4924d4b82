/*
 * Default passes dispatch straight through. Combine wraps from last to first, so the first
 * middleware listed sees each action first: Combine(a, b) yields a(b(next)).
 */
namespace DraneTro.Arch.Flux
{
	public static class MiddlewareUtil
	{
		public static readonly MiddlewareBuilder Default = (context, next) => next;

		public static MiddlewareBuilder Combine(params IMiddleware[] middlewares)
		{
			return (context, next) =>
			{
				for (var i = middlewares.Length - 1; i >= 0; --i)
				{
					next = middlewares[i].Apply(context, next);
				}

				return next;
			};
		}
	}
}
