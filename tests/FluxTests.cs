/*
 * Checks the flux dispatcher and its middlewares with small test types. A store records each
 * reduced action and can wait inside Reduce, and a saga is keyed on action types. There is also a
 * thunk, a validator that returns a preset error and a middleware that logs its name. Every test
 * builds its own dispatcher, mostly through MiddlewareUtil.Combine, so the tests share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DraneTro.Arch.Flux;
using Xunit;

namespace DraneTro.Tests
{
	public class FluxTests
	{
		public class Ping : IAction { }
		public class Pong : Ping { }
		public class Other : IAction { }

		sealed class Store : FluxStore
		{
			public readonly List<IAction> seen = new List<IAction>();
			public Action wait;

			public Store(IDispatcher d) : base(d) { }

			protected override void Reduce(IAction action)
			{
				wait?.Invoke();
				seen.Add(action);
			}
		}

		sealed class Saga : FluxSaga
		{
			public Saga(IDispatcher d, List<string> log, Store store) : base(d)
			{
				// Logs the store's count of seen actions to show that the saga runs after the
				// store has reduced; the Ping handler also fires for Pong, its subclass.
				TakeEvery<Ping>(a => log.Add(a.GetType().Name + store.seen.Count));
				TakeEvery<Pong>(a => log.Add("pong"));
			}
		}

		sealed class Thunk : IThunkAction
		{
			public object Invoke(IDispatcher d)
			{
				d.Dispatch(new Ping());
				return "done";
			}
		}

		sealed class Validator : IFluxValidator
		{
			public Exception error;

			public Exception Validate(IAction action)
			{
				return error;
			}
		}

		sealed class Tag : IMiddleware
		{
			public List<string> log;
			public string name;

			public Middleware Apply(IMiddlewareContext context, Middleware next)
			{
				return a => { log.Add(name); return next(a); };
			}
		}

		static FluxDispatcher Make(params IMiddleware[] middlewares)
		{
			return new FluxDispatcher(MiddlewareUtil.Combine(middlewares));
		}

		[Fact]
		public void DispatcherRunsEachCallbackOnceAndWaitedOnesFirst()
		{
			var d = new FluxDispatcher(MiddlewareUtil.Default);
			var log = new List<string>();
			var ping = new Ping();
			string b = null;
			var a = d.Register(x =>
			{
				Assert.Same(ping, x);
				Assert.True(d.isDispatching);
				// a waits for b, which runs at that point. b's wait on the already started a and
				// on itself reruns neither, which gives the order b, a, c.
				d.WaitFor(b, b);
				log.Add("a");
			});
			b = d.Register(x => { d.WaitFor(a, b); log.Add("b"); });
			var c = d.Register(x => log.Add("c"));
			// Tokens are "ID_" plus a count starting at 1, in registration order.
			Assert.Equal(new[] { "ID_1", "ID_2", "ID_3" }, new[] { a, b, c });

			Assert.Null(d.Dispatch(ping));
			Assert.Equal(new[] { "b", "a", "c" }, log);
			Assert.False(d.isDispatching);

			d.Uregister(c);
			log.Clear();
			d.Dispatch(ping);
			Assert.Equal(new[] { "b", "a" }, log);

			Assert.Throws<ArgumentNullException>(() => d.Register(null));
			Assert.Throws<ArgumentNullException>(() => d.WaitFor(null));
			Assert.Throws<ArgumentNullException>(() => d.Dispatch(null));
		}

		[Fact]
		public void StoreReducesAfterTheStoreItWaitsFor()
		{
			var d = Make();
			var first = new Store(d);
			var second = new Store(d);
			var ping = new Ping();
			first.wait = () =>
			{
				// Waiting on the second store's token makes it reduce first, so it has already
				// seen the action when the first store records it.
				d.WaitFor(second.dispatchToken);
				Assert.Single(second.seen);
			};

			d.Dispatch(ping);
			Assert.Same(ping, Assert.Single(first.seen));
			Assert.Same(ping, Assert.Single(second.seen));
		}

		[Fact]
		public void SagaTakesEveryActionOfTypeAfterStores()
		{
			var sagas = new SagaMiddleware();
			var d = Make(sagas);
			var log = new List<string>();
			sagas.Run(new Saga(d, log, new Store(d)));

			d.Dispatch(new Pong());
			d.Dispatch(new Other());
			d.Dispatch(new Ping());
			// Other matches no TakeEvery, and "Ping3" counts Pong, Other and Ping in the store.
			Assert.Equal(new[] { "Pong1", "pong", "Ping3" }, log);
		}

		[Fact]
		public void ThunkRunsWithDispatcherInsteadOfCallbacks()
		{
			var d = Make(new ThunkMiddleware());
			var store = new Store(d);

			// Dispatch returns the thunk's result, and only the Ping it dispatched reaches the
			// store.
			Assert.Equal("done", d.Dispatch(new Thunk()));
			Assert.IsType<Ping>(Assert.Single(store.seen));
		}

		[Fact]
		public void FirstFailingValidatorRejectsAction()
		{
			var rejected = new List<Exception>();
			var validators = new ValidatorMiddleware((a, e) => rejected.Add(e));
			var pass = new Validator();
			var fail = new Validator { error = new Exception("first") };
			var later = new Validator { error = new Exception("later") };
			validators.Add(pass);
			validators.Add(fail);
			validators.Add(later);
			var d = Make(validators);
			var store = new Store(d);

			// The first failing validator's error is returned and reported once, the later error
			// is not reported, and the store sees nothing. Adding a validator after the dispatcher
			// is built throws.
			Assert.Same(fail.error, d.Dispatch(new Ping()));
			Assert.Same(fail.error, Assert.Single(rejected));
			Assert.Empty(store.seen);

			fail.error = later.error = null;
			Assert.Null(d.Dispatch(new Ping()));
			Assert.Single(store.seen);
			Assert.Throws<InvalidOperationException>(() => validators.Add(pass));
		}

		[Fact]
		public void CallbackExceptionBecomesHandlerResult()
		{
			var d = Make(new ExceptionHandleMiddleware(e => e.Message));
			d.Register(a => throw new InvalidOperationException("boom"));

			// The handler turns the callback's exception into the dispatch result, and
			// isDispatching is false again afterwards.
			Assert.Equal("boom", d.Dispatch(new Ping()));
			Assert.False(d.isDispatching);
		}

		[Fact]
		public void LoggerLogsFullTypeAndPassesOn()
		{
			var d = Make(new LoggerMiddleware());
			var store = new Store(d);
			var console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try
			{
				d.Dispatch(new Ping());
			}
			finally
			{
				Console.SetOut(console);
			}
			// Console output is restored before the assertion; the logged name is the nested type
			// with its enclosing class.
			Assert.Equal("FluxTests.Ping" + Environment.NewLine, output.ToString());
			Assert.Single(store.seen);
		}

		[Fact]
		public void CombinedMiddlewaresRunInGivenOrder()
		{
			var log = new List<string>();
			var d = Make(new Tag { log = log, name = "a" }, new Tag { log = log, name = "b" });
			d.Register(x => log.Add("cb"));

			d.Dispatch(new Other());
			// Middlewares run in the order passed to Combine, then the registered callbacks.
			Assert.Equal(new[] { "a", "b", "cb" }, log);
		}
	}
}
