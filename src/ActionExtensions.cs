/*
 * Extension methods that call an action or one-argument action only when it is not null.
 */
using System;

namespace DraneTro {
	public static class ActionExtensions {
		public static void TryInvoke(this System.Action action) {
			if(action != null) action();
		}

		public static void TryInvoke<T>(this System.Action<T> action, T arg) {
			if(action != null) action(arg);
		}
	}
}
