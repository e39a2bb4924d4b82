/*
 * ScriptableObject that holds the configured drop builders and looks them up by asset name.
 */
using System;
using UnityEngine;

namespace DraneTro.DropSystem
{
	/// <summary>
	/// Drop system.
	/// Tool for managing player rewards;
	/// </summary>
	[CreateAssetMenu(fileName = "DropSystem", menuName = "DraneTro/Drop System/Drop System", order = 20)]
	public sealed class DropSystem : ScriptableObject
	{
		[SerializeField]
		private DropBuilder[] m_drops;

		public IDropBuilder GetDrop(string name)
		{
			// The first builder with a matching name wins; a name with no match throws
			// ArgumentException instead of returning null.
			var drop = Array.Find(m_drops, d => d.name == name);
			if (drop == null)
				throw new ArgumentException("Drop with name " + name + " not exists");
			return drop;
		}
	}
}
