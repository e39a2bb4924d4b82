/*
 * Middleware that runs any IThunkAction with the dispatcher instead of passing it on, returning
 * the thunk's result; all other actions continue down the chain.
 */
namespace DraneTro.Arch.Flux
{
	public class ThunkMiddleware : IMiddleware
	{
		Middleware IMiddleware.Apply(IMiddlewareContext context, Middleware next)
		{
			return new Middleware(action =>
			{
				var thunk = action as IThunkAction;

				return thunk != null ?
					thunk.Invoke(context.dispatcher) :
					next.Invoke(action);
			});
		}
	}
}
