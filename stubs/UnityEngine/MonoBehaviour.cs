// Stand-in for the Unity engine: MonoBehaviour, the base of scripts (coroutines and timed invokes).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Coroutine.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = Messages.Find(GetType(), methodName, 0);
			if (method == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = Messages.Invoke(this, method, null) as IEnumerator;
			return routine == null ? null : Coroutine.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName)
		{
			Coroutine.Stop(this, methodName, null);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Coroutine.Stop(this, null, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Finish();
			}
		}

		public void StopAllCoroutines()
		{
			Coroutine.StopAll(this);
		}

		public void Invoke(string methodName, float time)
		{
			InvokeTimer.Add(this, methodName, time, 0f);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			// A rate above 0 but no more than 0.00001 works as an ordinary repeat here, and a
			// negative rate as a single call; Unity throws for both.
			InvokeTimer.Add(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			InvokeTimer.Cancel(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			InvokeTimer.Cancel(this, methodName);
		}

		public bool IsInvoking()
		{
			return InvokeTimer.IsInvoking(this, null);
		}

		public bool IsInvoking(string methodName)
		{
			return InvokeTimer.IsInvoking(this, methodName);
		}
	}
}
