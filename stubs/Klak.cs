// Plain stand-in for the Klak.Wiring node-editor attributes that UIView carries: the editor
// can't be had on this machine, and the attributes only mark the class for it.
using System;

namespace Klak.Wiring
{
	public interface INodeBase
	{
	}

	public static class NodeOptions
	{
		public enum Color
		{
			Pink
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class NodeOptionsAttribute : Attribute
	{
		public NodeOptions.Color color;
		public bool canCopy;
		public bool canDelete;
	}
}
