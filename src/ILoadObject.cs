/*
 * Load states for asynchronous values, as flags. Refresh is loading while a value exists, and
 * Retry is loading after an error. ILoadObject exposes the state, and Transform maps a load object
 * into another result.
 */
using System;

namespace DraneTro
{
	[Flags]
	public enum LoadObjectState
	{
		Undefined = 0,
		Loading = 1,
		Value = 1 << 1,
		Error = 1 << 2,
		Refresh = Loading | Value,
		Retry = Loading | Error
	}

	public interface ILoadObject
	{
		LoadObjectState state { get; }
		bool loading { get; }
		string error { get; }
		bool hasValue { get; }
	}

	public interface ILoadObject<out T> : ILoadObject where T : class
	{
		T value { get; }
		ILoadObject<R> Transform<R>(Func<ILoadObject<T>, R> transform) where R : class;
	}
}
