/*
 * Keyed item list plus the resolver used to pick each item's view.
 */
namespace DraneTro.Arch.View
{
	public interface ICollectionViewModel
	{
		IHasKey[] items { get; }
		IViewResolver resolver { get; }
	}
}
