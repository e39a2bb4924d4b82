/*
 * Node of a view tree that can take children and reset its model.
 */
namespace DraneTro.Arch.View
{
	public interface IViewTreeElement
	{
		void AddChild(IViewTreeElement view);
		void ResetModel();
	}
}
