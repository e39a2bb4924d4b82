using System;

namespace DraneTro.Async
{
	/// <summary>
	/// Settles its future once; settling it a second time throws InvalidOperationException.
	/// </summary>
	public sealed class Completer
	{
		public Future future { get; } = new Future();

		public void Complete()
		{
			future.Settle(null);
		}

		public void CompleteException(Exception exception)
		{
			if (exception == null) throw new ArgumentNullException(nameof(exception));
			future.Settle(exception);
		}
	}
}
