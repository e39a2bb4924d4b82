/*
 * Interfaces for a Flux-style pipeline. A Middleware delegate takes an action and returns an
 * object. A MiddlewareBuilder or IMiddleware wraps the next link, given a context that exposes the
 * dispatcher. IDispatcher registers callbacks under a string token, which Uregister and WaitFor
 * take back, and IStore exposes its own token.
 */
using System;

namespace DraneTro.Arch.Flux
{
	public interface IAction
	{
	}

	public delegate object Middleware(IAction action);
	public delegate Middleware MiddlewareBuilder(IMiddlewareContext context, Middleware next);

	public interface IMiddleware
	{
		Middleware Apply(IMiddlewareContext context, Middleware next);
	}

	public interface IMiddlewareContext
	{
		IDispatcher dispatcher { get; }
	}

	public interface IThunkAction : IAction
	{
		object Invoke(IDispatcher dispatcher);
	}

	public interface IFluxValidator
	{
		Exception Validate(IAction action);
	}

	public interface IStore
	{
		IDispatcher dispatcher { get; }
		string dispatchToken { get; }
	}

	public interface IDispatcher
	{
		bool isDispatching { get; }
		string Register(Action<IAction> callback);
		void Uregister(string dispatchToken);
		void WaitFor(params string[] dispatchTokens);
		object Dispatch(IAction payload);
	}
}
