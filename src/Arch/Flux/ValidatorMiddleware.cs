/*
 * Middleware that checks each action against the validators in the order they were added. The
 * first validator to return an exception stops the action: the exception goes to the reject
 * callback and is returned as the dispatch result, so the rest of the chain never sees the action.
 */
using System;
using System.Collections.Generic;

namespace DraneTro.Arch.Flux
{
	public sealed class ValidatorMiddleware : IMiddleware
	{
		private readonly List<IFluxValidator> m_validators;
		private readonly Action<IAction, Exception> m_rejectCallback;
		private Middleware m_next;

		public ValidatorMiddleware(Action<IAction, Exception> rejectCallback)
		{
			// A null reject callback becomes a no-op.
			m_rejectCallback = rejectCallback ?? ((a, b) => { });
			m_validators = new List<IFluxValidator>();
		}

		public void Add(IFluxValidator validator)
		{
			if (validator == null)
				throw new ArgumentNullException("validator");
			// Adding the same validator twice throws.
			if (m_validators.Contains(validator))
				throw new InvalidOperationException("validator already added");
			m_validators.Add(validator);
		}

		public Middleware Apply(IMiddlewareContext context, Middleware next)
		{
			m_next = next;
			return new Middleware(Validate);
		}

		private object Validate(IAction action)
		{
			for (var i = 0; i < m_validators.Count; i++)
			{
				var validator = m_validators[i];
				var exception = validator.Validate(action);
				if (exception != null)
				{
					m_rejectCallback.Invoke(action, exception);
					return exception;
				}
			}

			return m_next.Invoke(action);
		}
	}
}
