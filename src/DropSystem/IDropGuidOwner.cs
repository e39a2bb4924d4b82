/*
 * Implementers append the guids they use to a caller-supplied list.
 */
using System.Collections.Generic;

namespace DraneTro.DropSystem
{
	public interface IDropGuidOwner
	{
		void CollectGuids(List<string> guids);
	}
}
