/*
 * Named drop source that reports whether a context has a drop and builds it.
 */
namespace DraneTro.DropSystem
{
	public interface IDropBuilder
	{
		string name { get; }
		bool HasDrop(IDropBuilderContext context);
		object Build(IDropBuilderContext context);
	}
}
