/*
 * Button model with an observable label and a tap callback.
 */
using System;
using DraneTro.Async;

namespace DraneTro.Arch.View.Primitives
{
	public interface ITextButton
	{
		IAtom<string> text { get; }
		Action onTap { get; }
	}
}
