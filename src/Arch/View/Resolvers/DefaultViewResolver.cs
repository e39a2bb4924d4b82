/*
 * Fallback resolver that reads view bindings from attributes on the model's type.
 * AttachViewAttribute gives a prefab name directly; AttachViewResolverAttribute names a resolver
 * type to instantiate. Both results are cached per type in static dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DraneTro.Arch.View.Resolvers
{
	internal class DefaultViewResolver : IViewResolver
	{
		public static readonly DefaultViewResolver Instance = new DefaultViewResolver();

		private static Dictionary<Type, string> m_typeToName = new Dictionary<Type, string>();
		private static Dictionary<Type, IViewResolver> m_typeToResolver = new Dictionary<Type, IViewResolver>();

		public string Resolve(IHasKey viewModel)
		{
			var type = viewModel.GetType();

			string name;
			// The name cache is checked before the resolver cache. A type with neither attribute
			// is never cached, so its attributes are read again on every call.
			if (m_typeToName.TryGetValue(type, out name)) return name;

			IViewResolver resolver;
			if (m_typeToResolver.TryGetValue(type, out resolver)) return resolver.Resolve(viewModel);

			var attachView = TryGetAttribute<AttachViewAttribute>(type);
			if (attachView != null)
			{
				name = attachView.PrefabName;
				m_typeToName.Add(type, name);
				return name;
			}

			var attachResolver = TryGetAttribute<AttachViewResolverAttribute>(type);
			if (attachResolver != null)
			{
				// Needs a parameterless constructor; a type that is not an IViewResolver gives
				// null, an error log and no cache entry.
				resolver = Activator.CreateInstance(attachResolver.ResolverType) as IViewResolver;
				if (resolver == null)
				{
					Debug.LogErrorFormat("Failed to create resolver for '{0}'", type.Name);
					return null;
				}
				m_typeToResolver.Add(type, resolver);
				return resolver.Resolve(viewModel);
			}

			return null;
		}

		private static T TryGetAttribute<T>(Type type) where T : Attribute
		{
			var attribute = GetCustomAttributesHack<T>.GetCustomAttributes(type);
			return attribute.Length == 0 ? default(T) : attribute[0];
		}
	}
}
