// Plain stand-in for the parts of Unity's serializer and message calls that DraneTro relies on
// (Instantiate copies, AddComponent defaults, Awake/OnEnable/OnDisable/Update), since Unity
// isn't on this machine. Internal: not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Serializer
	{
		// Nesting of [Serializable] values is cut here, as Unity's serializer does.
		private const int MaxDepth = 10;
		private const BindingFlags Declared =
			BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		private static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
		private static readonly Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>
		/// Calls the most-derived parameterless method of that name, whatever its access; a
		/// virtual one dispatches to its override. Exceptions propagate unwrapped.
		/// </summary>
		public static void Send(Object target, string message)
		{
			var type = target.GetType();
			if (!s_messages.TryGetValue((type, message), out var method))
			{
				for (var t = type; t != null && method == null; t = t.BaseType)
				{
					method = t.GetMethod(message, Declared, null, Type.EmptyTypes, null);
				}
				s_messages[(type, message)] = method;
			}
			method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		public static object New(Type type)
		{
			return type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null
				? Activator.CreateInstance(type, true)
				: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
		}

		/// <summary>
		/// Public or [SerializeField] instance fields, not [NonSerialized] nor readonly, of a type
		/// the serializer can store; private fields of base classes included.
		/// </summary>
		private static List<FieldInfo> Fields(Type type)
		{
			if (s_fields.TryGetValue(type, out var fields)) return fields;
			fields = new List<FieldInfo>();
			for (var t = type; t != null; t = t.BaseType)
			{
				foreach (var field in t.GetFields(Declared))
				{
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField), false))
						&& !field.IsDefined(typeof(NonSerializedAttribute), false) && !field.IsInitOnly && CanStore(field.FieldType))
					{
						fields.Add(field);
					}
				}
			}
			s_fields[type] = fields;
			return fields;
		}

		private static bool CanStore(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsValueType) return !type.IsGenericType;
			if (type.IsArray) return type.GetArrayRank() == 1 && CanStore(type.GetElementType());
			if (IsList(type)) return CanStore(type.GetGenericArguments()[0]);
			return IsSerializableClass(type);
		}

		private static bool IsList(Type type)
		{
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
		}

		private static bool IsSerializableClass(Type type)
		{
			return type.IsClass && type.IsDefined(typeof(SerializableAttribute), false)
				&& !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly;
		}

		public static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (var field in Fields(source.GetType()))
			{
				field.SetValue(target, Copy(field.GetValue(source), map, depth));
			}
		}

		/// <summary>
		/// Objects inside the clone map to their copies, others stay; [Serializable] values,
		/// arrays and lists are copied; the rest is a value or kept as is.
		/// </summary>
		private static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object obj) return map.TryGetValue(obj, out var copy) ? copy : obj;
			var type = value.GetType();
			if (value is Array array)
			{
				var result = Array.CreateInstance(type.GetElementType(), array.Length);
				for (var i = 0; i < array.Length; i++) result.SetValue(Copy(array.GetValue(i), map, depth), i);
				return result;
			}
			if (IsList(type))
			{
				var result = (IList)Activator.CreateInstance(type);
				foreach (var item in (IList)value) result.Add(Copy(item, map, depth));
				return result;
			}
			if (!IsSerializableClass(type)) return value;
			if (depth >= MaxDepth) return null;
			var clone = New(type);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}

		/// <summary>
		/// Gives null serialized fields the values Unity's serializer leaves there: "", empty
		/// arrays and lists, new [Serializable] instances; object references stay null.
		/// </summary>
		public static void FillNulls(object target, int depth)
		{
			foreach (var field in Fields(target.GetType()))
			{
				var value = field.GetValue(target);
				if (value == null)
				{
					field.SetValue(target, Default(field.FieldType, depth));
				}
				else if (depth + 1 < MaxDepth && !(value is Object) && IsSerializableClass(value.GetType()))
				{
					FillNulls(value, depth + 1);
				}
			}
		}

		private static object Default(Type type, int depth)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (IsList(type)) return Activator.CreateInstance(type);
			if (typeof(Object).IsAssignableFrom(type) || !IsSerializableClass(type) || type.IsAbstract
				|| depth + 1 >= MaxDepth || type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) == null)
			{
				return null;
			}
			var value = Activator.CreateInstance(type, true);
			FillNulls(value, depth + 1);
			return value;
		}
	}
}
