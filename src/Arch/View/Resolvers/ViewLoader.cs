/*
 * Static entry point that maps a keyed model to its cached view prefab, trying the custom resolver
 * first and then the attribute-based default.
 */
using System;
using DraneTro.Pools;
using UnityEngine;

namespace DraneTro.Arch.View.Resolvers
{
	public static class ViewLoader
	{
		private static PrefabViewLoader m_loader = new PrefabViewLoader();

		public static IView<IHasKey> Load(IHasKey viewModel, IViewResolver customResolver = null)
		{
			string name = null;
			if (customResolver != null) name = customResolver.Resolve(viewModel);
			if (name == null) name = DefaultViewResolver.Instance.Resolve(viewModel);
			// Throws when neither resolver yields a name.
			if (name == null) throw new Exception(string.Format("Failed to resolve view for '{0}'. Missing AttachViewAttribute?", viewModel.GetType().Name));
			return m_loader.LoadView(name);
		}
	}
}
