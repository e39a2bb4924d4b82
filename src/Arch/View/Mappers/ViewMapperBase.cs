using System;
using System.Collections.Generic;

namespace DraneTro.Arch.View.Mappers
{
	/// <summary>
	/// Keeps one view per rendered model: a view is kept while AreModelsEquals matches its model
	/// to a newly rendered one, views of models no longer rendered are removed, and new models get
	/// views from OnAdded.
	/// </summary>
	public abstract class ViewMapperBase<TView, TModel> where TView : IView<TModel>
	{
		private struct Entry
		{
			public TModel model;
			public TView view;
		}

		private List<Entry> m_entries = new List<Entry>();

		protected abstract bool AreModelsEquals(ref TModel a, ref TModel b);
		protected abstract TView OnAdded(TModel model);
		protected abstract void OnRemoved(TView view);

		public void Render(TModel[] models, Action<TView, TModel> callback)
		{
			Render(models, 0, models.Length, callback);
		}

		/// <summary>
		/// Renders models[start .. start + count), cut to the array's end. Views of models that
		/// are no longer rendered are reset and removed before new views are added.
		/// </summary>
		public void Render(TModel[] models, int start, int count, Action<TView, TModel> callback)
		{
			var end = Math.Min(models.Length, start + count);
			var old = m_entries;
			var entries = new List<Entry>();
			var matched = new bool[Math.Max(0, end - start)];

			for (var i = start; i < end; i++)
			{
				var model = models[i];
				var view = default(TView);
				for (var j = 0; j < old.Count && !matched[i - start]; j++)
				{
					var oldModel = old[j].model;
					if (!AreModelsEquals(ref oldModel, ref model)) continue;
					view = old[j].view;
					matched[i - start] = true;
					old.RemoveAt(j);
				}
				entries.Add(new Entry { model = model, view = view });
			}

			foreach (var entry in old)
			{
				entry.view.ResetModel();
				OnRemoved(entry.view);
			}

			for (var i = 0; i < entries.Count; i++)
			{
				var model = entries[i].model;
				ViewContext.ChildIndex = i;
				var view = matched[i] ? entries[i].view : OnAdded(model);
				entries[i] = new Entry { model = model, view = view };
				view.model = model;
				callback(view, model);
			}

			m_entries = entries;
		}
	}
}
