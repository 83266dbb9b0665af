// Part of the stand-in for the Unity engine: Unity calls a script's messages (Awake, Update,
// OnTriggerEnter, SendMessage targets, ...) by name, whatever their visibility; this does the same
// through reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, bool), MethodInfo> cache = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, bool withArgument)
		{
			var key = (type, name, withArgument);
			if (cache.TryGetValue(key, out MethodInfo found))
				return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (MethodInfo m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					int n = m.GetParameters().Length;
					if (n == 0)
						none = m;
					else if (n == 1)
						one = m;
				}
				found = withArgument ? one ?? none : none ?? one;
				if (found != null)
					break;
			}
			cache[key] = found;
			return found;
		}

		internal static bool Has(Component c, string name)
		{
			return Find(c.GetType(), name, false) != null;
		}

		// Calls the message on one script. A message written as a coroutine is started as one,
		// unless the routine itself is asked for.
		internal static object Invoke(MonoBehaviour target, string name, object argument, bool returnRoutine)
		{
			MethodInfo m = Find(target.GetType(), name, argument != null);
			if (m == null)
				return null;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new[] { argument ?? Default(ps[0].ParameterType) };
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			if (!returnRoutine && result is IEnumerator routine && target.owner != null && target.owner.activeInHierarchy)
				target.StartCoroutine(routine);
			return result;
		}

		static object Default(Type t)
		{
			return t.IsValueType ? Activator.CreateInstance(t) : null;
		}

		// Sends a message to every script of a GameObject; true when one of them has it.
		internal static bool Send(GameObject go, string name, object argument, bool onlyEnabled)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.destroyed || (onlyEnabled && !mb.enabled))
					continue;
				if (Find(mb.GetType(), name, argument != null) == null)
					continue;
				received = true;
				Invoke(mb, name, argument, false);
			}
			return received;
		}
	}
}
