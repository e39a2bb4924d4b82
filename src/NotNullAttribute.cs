/*
 * Field-only marker attribute derived from Unity's PropertyAttribute.
 */
using UnityEngine;

namespace DraneTro {
	[System.AttributeUsage(System.AttributeTargets.Field)]
	public class NotNullAttribute : PropertyAttribute { }
}
