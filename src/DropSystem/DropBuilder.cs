/*
 * Base asset for drop builders; the explicit name property gives IDropBuilder callers the Unity
 * object's name.
 */
using UnityEngine;

namespace DraneTro.DropSystem
{
	public abstract class DropBuilder : ScriptableObject, IDropBuilder
	{
		string IDropBuilder.name { get { return base.name; } }
		public abstract bool HasDrop(IDropBuilderContext context);
		public abstract object Build(IDropBuilderContext context);
	}
}
