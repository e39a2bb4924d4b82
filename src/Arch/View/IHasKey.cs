/*
 * Key identity that keyed view mappers match items by, plus a visibility flag.
 */
namespace DraneTro.Arch.View
{
	public interface IHasKey
	{
		Key key { get; }
	}

	public interface IHasVisibility
	{
		bool visible { get; }
	}
}
