// Stand-in for the Unity engine: the timers behind MonoBehaviour.Invoke and InvokeRepeating.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class InvokeTimer
	{
		private static readonly List<InvokeTimer> sTimers = new List<InvokeTimer>();

		private MonoBehaviour mOwner;
		private string mMethodName;
		private float mDue;
		private float mRate;

		internal static void Add(MonoBehaviour owner, string methodName, float time, float rate)
		{
			InvokeTimer timer = new InvokeTimer();
			timer.mOwner = owner;
			timer.mMethodName = methodName;
			timer.mDue = Time.time + time;
			timer.mRate = rate;
			sTimers.Add(timer);
		}

		internal static void Cancel(MonoBehaviour owner, string methodName)
		{
			sTimers.RemoveAll(t => t.mOwner == (object)owner && (methodName == null || t.mMethodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return sTimers.Exists(t => t.mOwner == (object)owner && (methodName == null || t.mMethodName == methodName));
		}

		internal static void Clear()
		{
			sTimers.Clear();
		}

		/// <summary>One frame's turn: calls every timer that is due.</summary>
		internal static void Tick()
		{
			foreach (InvokeTimer timer in sTimers.ToArray())
			{
				if (!sTimers.Contains(timer))
				{
					continue;
				}
				if (timer.mOwner.mDestroyed)
				{
					sTimers.Remove(timer);
					continue;
				}
				if (Time.time < timer.mDue - 1e-4f)
				{
					continue;
				}
				// A repeat rate of zero or less makes this a single call in this stub, while
				// Unity's InvokeRepeating rejects such a rate with an error.
				if (timer.mRate > 0f)
				{
					timer.mDue += timer.mRate;
				}
				else
				{
					sTimers.Remove(timer);
				}
				MethodInfo method = Messages.Find(timer.mOwner.GetType(), timer.mMethodName, 0);
				if (method == null)
				{
					Debug.LogError("Trying to Invoke method: " + timer.mOwner.GetType().Name + "." + timer.mMethodName + " couldn't be called.");
					continue;
				}
				Messages.Invoke(timer.mOwner, method, null);
			}
		}
	}
}
