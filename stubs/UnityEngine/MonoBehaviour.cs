// Stand-in for the engine's UnityEngine.MonoBehaviour (the base of every script) and the yield
// instructions its coroutines return: Coroutine, WaitForSeconds, WaitForFixedUpdate, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result = Engine.CallMethod(this, methodName, value, value != null);
			IEnumerator routine = result as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
		}

		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction
	{
	}

	// Handle of a running coroutine; yielding it waits until it has finished.
	public sealed class Coroutine : YieldInstruction
	{
		internal Engine.Routine m_Routine;
		internal Coroutine(Engine.Routine routine) { m_Routine = routine; }
		internal bool isDone { get { return m_Routine.m_Done; } }
		internal void Stop() { m_Routine.Stop(); }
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

	// Progress of a background load (LoadLevelAsync, AssetBundle.LoadAsync); coroutines yielding it wait for isDone.
	public class AsyncOperation : YieldInstruction
	{
		internal bool m_IsDone;
		internal float m_Progress;
		public bool isDone { get { return m_IsDone; } }
		public float progress { get { return m_IsDone ? 1f : m_Progress; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;
	}
}
