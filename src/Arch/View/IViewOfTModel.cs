/*
 * Typed view that holds a model and can measure its size for any given model.
 */
using DraneTro.Async;
using UnityEngine;

namespace DraneTro.Arch.View
{
	public interface IView<TModel> : IView
	{
		TModel model { get; set; }

		Mem<TModel> source { set; }

		Vector2 CalcSize(TModel model);
	}
}
