/*
 * Lazily yields every item of a sequence except those equal to a value, using Equals, with null
 * matching null.
 */
using System;
using System.Collections.Generic;

namespace DraneTro {
	public static class EnumerableExtensions {
		public static IEnumerable<T> ExceptAll<T>(this IEnumerable<T> enumerable, T value)
		{
			foreach(T item in enumerable) {
				if(item == null) {
					if(value == null) continue;
				} else if(item.Equals(value)) {
					continue;
				}
				yield return item;
			}
		}
	}
}
