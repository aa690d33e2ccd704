// Stand-in for the engine's UnityEngine.MonoBehaviour (the base of every script) and the yield
// instructions its coroutines return: Coroutine, WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			IEnumerator routine = Engine.CallMethod(this, methodName) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine);
		}

		// calls the method by name after the given (scaled) time
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}

	public class YieldInstruction
	{
	}

	// Handle of a running coroutine; yielding it waits until it has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal Engine.Routine m_Routine;
		internal Coroutine(Engine.Routine routine) { m_Routine = routine; }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A background load (UnloadUnusedAssets); coroutines yielding it wait for isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		public bool isDone { get { return m_IsDone; } }
	}
}
