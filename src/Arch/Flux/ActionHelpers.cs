/*
 * Builds an action's type name prefixed by each enclosing type, outermost first, e.g.
 * Outer.Inner.MyAction.
 */
namespace DraneTro.Arch.Flux
{
	public static class ActionHelpers
	{
		public static string GetFullType(IAction action)
		{
			var type = action.GetType();
			var name = type.Name;
			while ((type = type.DeclaringType) != null)
			{
				name = type.Name + "." + name;
			}
			return name;
		}
	}
}
