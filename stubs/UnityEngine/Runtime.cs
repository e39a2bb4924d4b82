// Plain stand-in for Unity's Debug, Resources, Time, UnityException and attribute members that
// DraneTro calls, since Unity isn't on this machine; Host below is the host's side, not Unity's.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Log writes to Console.Out, the error calls to Console.Error; the context is not printed.
	/// </summary>
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Out.WriteLine(message ?? "Null");
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(message ?? "Null");
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogErrorFormat(Object context, string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return s_assets.TryGetValue(path, out var asset) ? asset : null;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	/// <summary>
	/// The host's side, not a Unity API: drives frames and registers Resources assets.
	/// </summary>
	public static class Host
	{
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();

		/// <summary>
		/// Sets Time.deltaTime, then calls Update on every MonoBehaviour created so far that is
		/// enabled and active in hierarchy, in creation order.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			foreach (var behaviour in s_behaviours.ToArray())
			{
				if (behaviour.isActiveAndEnabled) Serializer.Send(behaviour, "Update");
			}
		}

		/// <summary>
		/// Makes Resources.Load(path) return asset (null removes it).
		/// </summary>
		public static void AddResource(string path, Object asset)
		{
			if (asset == null) Resources.s_assets.Remove(path);
			else Resources.s_assets[path] = asset;
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	// Marker attributes below: they carry no data and nothing here acts on them, except that
	// the serializer stand-in reads SerializeField.
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TooltipAttribute : PropertyAttribute
	{
		public TooltipAttribute(string tooltip)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}
}
