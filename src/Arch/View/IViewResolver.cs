/*
 * Maps a keyed model to a view prefab name; a null result makes ViewLoader fall back to the
 * default resolver.
 */
namespace DraneTro.Arch.View
{
	public interface IViewResolver
	{
		string Resolve(IHasKey model);
	}
}
