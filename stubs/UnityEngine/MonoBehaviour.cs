// Stand-in for UnityEngine.MonoBehaviour and its coroutine types (Unity engine, not available
// outside Unity): coroutines (yield null, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate,
// nested IEnumerators, other coroutines, WWW) and Invoke timers, run by the Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		internal readonly string methodName;
		internal readonly IEnumerator routine;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		internal float resumeTime;
		internal object waitingFor;
		internal int lastStepFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			this.owner = owner;
			this.routine = routine;
			this.methodName = methodName;
			stack.Push(routine);
		}

		// Runs the routine to its next yield. Returns false when it has ended.
		internal bool Step()
		{
			lastStepFrame = Time.frameCount;
			while (stack.Count > 0)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					finished = true;
					Debug.LogException(e);
					return false;
				}
				if (finished)
					return false;
				if (!more)
				{
					stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				waitingFor = y;
				if (y is WaitForSeconds w)
					resumeTime = Time.time + w.seconds;
				return true;
			}
			finished = true;
			return false;
		}

		// Whether the thing it waits for lets it go on at this point of the frame.
		internal bool Ready(Engine.Phase phase)
		{
			object y = waitingFor;
			if (y is WaitForEndOfFrame)
				return phase == Engine.Phase.EndOfFrame;
			if (y is WaitForFixedUpdate)
				return phase == Engine.Phase.FixedUpdate;
			if (phase != Engine.Phase.Update || lastStepFrame == Time.frameCount)
				return false;
			if (y is WaitForSeconds)
				return Time.time >= resumeTime;
			if (y is Coroutine c)
				return c.finished;
			if (y is WWW www)
				return www.isDone;
			if (y is AsyncOperation op)
				return op.isDone;
			return true;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// progress is 0 until isDone and then 1 in this stub, unlike Unity, which reports
		/// in-between values while the operation runs.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal readonly List<Engine.Invocation> invocations = new List<Engine.Invocation>();

		public bool useGUILayout = true;

		public static void print(object message)
		{
			Debug.Log(message);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return StartCoroutine(routine, null);
		}

		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (owner == null || !owner.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return new Coroutine(this, routine, methodName) { finished = true };
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			if (c.Step())
				coroutines.Add(c);
			return c;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Messages.Invoke(this, methodName, value, true) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return StartCoroutine(routine, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine)
		{
			return StartCoroutine(routine);
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.methodName == methodName)
					Stop(c);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (c.routine == routine)
					Stop(c);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				Stop(routine);
		}

		void Stop(Coroutine c)
		{
			c.finished = true;
			coroutines.Remove(c);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines)
				c.finished = true;
			coroutines.Clear();
		}

		public void Invoke(string methodName, float time)
		{
			invocations.Add(new Engine.Invocation(methodName, Time.time + time, -1f));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			invocations.Add(new Engine.Invocation(methodName, Time.time + time, repeatRate));
		}

		public void CancelInvoke()
		{
			invocations.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			invocations.RemoveAll(i => i.methodName == methodName);
		}

		public bool IsInvoking()
		{
			return invocations.Count > 0;
		}

		public bool IsInvoking(string methodName)
		{
			return invocations.Exists(i => i.methodName == methodName);
		}
	}
}
