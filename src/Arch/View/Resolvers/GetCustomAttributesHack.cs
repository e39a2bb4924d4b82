/*
 * Returns a type's attributes of type T, inherited ones included, as an array.
 */
using System;
using System.Linq;
using System.Reflection;

namespace DraneTro.Arch.View.Resolvers
{
	internal static class GetCustomAttributesHack<T> where T : Attribute
	{
		public static T[] GetCustomAttributes(Type type)
		{
			return type.GetCustomAttributes<T>(true).ToArray();
		}
	}
}
