/*
 * View model contract: a keyed model told when a view attaches or detaches.
 */
using Pool = DraneTro.Pools.GameObjectPool;

namespace DraneTro.Arch.View
{
	public interface IViewModel : IHasKey
	{
		void DidViewAttached();
		void DidViewDetached();
	}
}
