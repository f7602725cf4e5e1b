// Stand-in for the Unity engine: Coroutine, YieldInstruction and WaitForSeconds, run by the player loop.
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
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		private static readonly List<Coroutine> sRunning = new List<Coroutine>();

		private readonly MonoBehaviour mOwner;
		private readonly IEnumerator mRoutine;
		private readonly string mMethodName;
		private bool mDone;
		// What the routine waits for: a frame number, a game time, a WWW or another coroutine.
		private int mWaitFrame;
		private float mWaitUntil = -1f;
		private WWW mWaitWww;
		private Coroutine mWaitCoroutine;

		private Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			mOwner = owner;
			mRoutine = routine;
			mMethodName = methodName;
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				return null;
			}
			if (!owner.mGameObject.activeInHierarchy || !owner.mGameObject.isLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine(owner, routine, methodName);
			sRunning.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		internal void Finish()
		{
			mDone = true;
			sRunning.Remove(this);
		}

		internal static void Stop(MonoBehaviour owner, string methodName, IEnumerator routine)
		{
			foreach (Coroutine coroutine in sRunning.ToArray())
			{
				if (coroutine.mOwner == (object)owner && ((methodName != null && coroutine.mMethodName == methodName) || (routine != null && coroutine.mRoutine == routine)))
				{
					coroutine.Finish();
				}
			}
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in sRunning.ToArray())
			{
				if (coroutine.mOwner == (object)owner)
				{
					coroutine.Finish();
				}
			}
		}

		internal static void Clear()
		{
			foreach (Coroutine coroutine in sRunning.ToArray())
			{
				coroutine.Finish();
			}
		}

		/// <summary>One frame's turn: resumes every routine whose wait is over.</summary>
		internal static void Tick()
		{
			foreach (Coroutine coroutine in sRunning.ToArray())
			{
				if (coroutine.mDone)
				{
					continue;
				}
				if (coroutine.mOwner.mDestroyed || coroutine.mOwner.mGameObject.mDestroyed)
				{
					coroutine.Finish();
					continue;
				}
				if (coroutine.Ready())
				{
					coroutine.Step();
				}
			}
		}

		private bool Ready()
		{
			if (mWaitWww != null)
			{
				return mWaitWww.isDone;
			}
			if (mWaitCoroutine != null)
			{
				return mWaitCoroutine.mDone;
			}
			if (mWaitUntil >= 0f)
			{
				return Time.time >= mWaitUntil - 1e-4f;
			}
			return Time.frameCount > mWaitFrame;
		}

		private void Step()
		{
			mWaitWww = null;
			mWaitCoroutine = null;
			mWaitUntil = -1f;
			bool more;
			try
			{
				more = mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			if (!more || mDone)
			{
				Finish();
				// Like Unity, a routine waiting on this one goes on in the same frame.
				foreach (Coroutine waiting in sRunning.ToArray())
				{
					if (waiting.mWaitCoroutine == this && !waiting.mOwner.mDestroyed)
					{
						waiting.Step();
					}
				}
				return;
			}
			object current = mRoutine.Current;
			mWaitFrame = Time.frameCount;
			if (current is WaitForSeconds)
			{
				mWaitUntil = Time.time + ((WaitForSeconds)current).mSeconds;
			}
			else if (current is WWW)
			{
				mWaitWww = (WWW)current;
			}
			else if (current is Coroutine)
			{
				mWaitCoroutine = (Coroutine)current;
			}
			else if (current is IEnumerator)
			{
				mWaitCoroutine = Start(mOwner, (IEnumerator)current, null);
			}
		}
	}
}
