// Stand-in for the Unity engine: the player loop and the text display (typed commands in, the active tree out).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	/// <summary>
	/// Runs the frames Unity's player would run, and the typed commands that stand in for the screen and touch:
	/// frames N, wait S, click PATH, type PATH TEXT, send OBJECT METHOD TEXT, show [PATH], quit.
	/// </summary>
	public static class Player
	{
		private static readonly object sOutputLock = new object();
		private static TextWriter sOutput = Console.Out;
		internal static bool sQuit;

		/// <summary>Game seconds per frame.</summary>
		public static float FrameTime = 0.05f;

		/// <summary>Real milliseconds slept each frame, so socket replies and HTTP answers can arrive.</summary>
		public static int RealMillisecondsPerFrame = 0;

		/// <summary>Where Debug.Log, the device prints and show go.</summary>
		public static TextWriter Output
		{
			get { return sOutput; }
			set { sOutput = value ?? Console.Out; }
		}

		internal static void Print(string line)
		{
			lock (sOutputLock)
			{
				sOutput.WriteLine(line);
			}
		}

		#region Frames

		/// <summary>One frame: Start, Update, coroutines, Invoke timers, LateUpdate, then the frame's destroys.</summary>
		public static void Frame()
		{
			if (WWW.Loading)
			{
				//while a download is in flight the game clock keeps pace with real time, as on a device
				Thread.Sleep((int)(FrameTime * 1000));
			}
			else if (RealMillisecondsPerFrame > 0)
			{
				Thread.Sleep(RealMillisecondsPerFrame);
			}
			Time.Advance(FrameTime);
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in Scene.LiveObjects())
			{
				foreach (Component component in go.mComponents)
				{
					if (component is MonoBehaviour)
					{
						behaviours.Add((MonoBehaviour)component);
					}
				}
			}
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.mStarted && Runs(behaviour))
				{
					behaviour.mStarted = true;
					Messages.CallLifecycle(behaviour, "Start");
				}
			}
			CallEach(behaviours, "Update");
			Coroutine.Tick();
			InvokeTimer.Tick();
			CallEach(behaviours, "LateUpdate");
			Scene.DestroyPending();
		}

		private static bool Runs(MonoBehaviour behaviour)
		{
			return !behaviour.mDestroyed && behaviour.enabled && behaviour.mGameObject.activeInHierarchy && behaviour.mGameObject.isLive;
		}

		private static void CallEach(List<MonoBehaviour> behaviours, string name)
		{
			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (!behaviour.mStarted || !Runs(behaviour))
				{
					continue;
				}
				Messages.CallLifecycle(behaviour, name);
			}
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		/// <summary>Runs frames until <paramref name="seconds"/> of game time have passed.</summary>
		public static void Wait(float seconds)
		{
			if (Time.timeScale <= 0f)
			{
				Frames(Mathf.CeilToInt(seconds / FrameTime - 1e-4f));
				return;
			}
			float end = Time.time + seconds;
			while (Time.time < end - 1e-4f)
			{
				Frame();
			}
		}

		/// <summary>Runs frames (sleeping ~5 ms each) until the condition holds; false if it still fails after maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 400)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition())
				{
					return true;
				}
				Frame();
				Thread.Sleep(5);
			}
			return condition();
		}

		/// <summary>Destroys every object, stops coroutines and timers, resets the clock: a fresh player.</summary>
		public static void Reset()
		{
			Scene.Clear();
			Coroutine.Clear();
			InvokeTimer.Clear();
			Resources.Clear();
			Time.Reset();
			sQuit = false;
		}

		#endregion

		#region Display and input

		/// <summary>The object at PATH: first segment names a root, the rest go through children, active objects first. Never creates.</summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			List<Transform> candidates = new List<Transform>();
			foreach (GameObject root in Scene.LiveRoots())
			{
				candidates.Add(root.mTransform);
			}
			Transform found = Pick(candidates, parts[0]);
			for (int i = 1; i < parts.Length && found != null; i++)
			{
				found = Pick(found.mChildren, parts[i]);
			}
			return found == null ? null : found.mGameObject;
		}

		private static Transform Pick(List<Transform> candidates, string name)
		{
			Transform inactive = null;
			foreach (Transform t in candidates)
			{
				if (t.mGameObject.name != name || t.mGameObject.mDestroyed)
				{
					continue;
				}
				if (t.mGameObject.activeSelf)
				{
					return t;
				}
				if (inactive == null)
				{
					inactive = t;
				}
			}
			return inactive;
		}

		private static GameObject Require(string path)
		{
			GameObject go = Find(path);
			if (go == null)
			{
				throw new ArgumentException("no object at " + path);
			}
			return go;
		}

		/// <summary>Sends OnClick to every script of the object at PATH (NGUI's buttons, toggles and listeners run their handlers), then one frame.</summary>
		public static void Click(string path)
		{
			GameObject go = Require(path);
			if (!Messages.Send(go, "OnClick", null))
			{
				Print("click: nothing at " + path + " takes OnClick");
			}
			Frame();
		}

		/// <summary>Gives TEXT to the first ITypeable component of the object at PATH, then one frame.</summary>
		public static void Type(string path, string text)
		{
			GameObject go = Require(path);
			ITypeable typeable = null;
			foreach (Component component in go.mComponents)
			{
				typeable = component as ITypeable;
				if (typeable != null)
				{
					break;
				}
			}
			if (typeable == null)
			{
				throw new ArgumentException("nothing at " + path + " takes typed text");
			}
			typeable.Type(text);
			Frame();
		}

		/// <summary>GameObject.Find(OBJECT).SendMessage(METHOD, TEXT), as the device SDK's UnitySendMessage does, then one frame.</summary>
		public static void Send(string objectName, string method, string text)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null)
			{
				throw new ArgumentException("no active object named " + objectName);
			}
			go.SendMessage(method, text);
			Frame();
		}

		/// <summary>The active tree under PATH (all roots if none): one line per object, two spaces a level.</summary>
		public static string Show(string path = null)
		{
			StringBuilder text = new StringBuilder();
			if (string.IsNullOrEmpty(path))
			{
				foreach (GameObject root in Scene.LiveRoots())
				{
					ShowTree(root, 0, text);
				}
			}
			else
			{
				ShowTree(Require(path), 0, text);
			}
			return text.ToString();
		}

		private static void ShowTree(GameObject go, int depth, StringBuilder text)
		{
			if (!go.activeSelf)
			{
				return;
			}
			text.Append(' ', depth * 2).Append(go.name);
			List<string> types = new List<string>();
			List<string> shown = new List<string>();
			foreach (Component component in go.mComponents)
			{
				if (component is Transform)
				{
					continue;
				}
				types.Add(component.GetType().Name);
				IShowable showable = component as IShowable;
				if (showable != null)
				{
					shown.Add(showable.Show());
				}
			}
			if (types.Count > 0)
			{
				text.Append(" [").Append(string.Join(", ", types)).Append(']');
			}
			foreach (string s in shown)
			{
				text.Append(' ').Append(s);
			}
			text.Append('\n');
			foreach (Transform child in go.mTransform.mChildren)
			{
				ShowTree(child.mGameObject, depth + 1, text);
			}
		}

		/// <summary>Runs one typed command. False when the player should stop (quit, or Application.Quit).</summary>
		public static bool Execute(string line, TextWriter output)
		{
			line = line.Trim();
			if (line.Length == 0)
			{
				return !sQuit;
			}
			string[] words = line.Split(new[] { ' ' }, 2);
			string command = words[0];
			string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
			try
			{
				switch (command)
				{
					case "frames":
						Frames(int.Parse(rest, CultureInfo.InvariantCulture));
						break;
					case "wait":
						Wait(float.Parse(rest, CultureInfo.InvariantCulture));
						break;
					case "click":
						Click(rest);
						break;
					case "type":
					{
						string[] args = rest.Split(new[] { ' ' }, 2);
						Type(args[0], args.Length > 1 ? args[1] : string.Empty);
						break;
					}
					case "send":
					{
						string[] args = rest.Split(new[] { ' ' }, 3);
						if (args.Length < 2)
						{
							throw new ArgumentException("usage: send OBJECT METHOD TEXT");
						}
						Send(args[0], args[1], args.Length > 2 ? args[2] : string.Empty);
						break;
					}
					case "show":
						output.Write(Show(rest));
						break;
					case "quit":
						return false;
					default:
						output.WriteLine("error: unknown command " + command);
						break;
				}
			}
			catch (Exception e)
			{
				output.WriteLine("error: " + (e is ArgumentException || e is FormatException || e is OverflowException ? e.Message : e.ToString()));
			}
			return !sQuit;
		}

		/// <summary>Reads typed commands until quit or the end of input, sleeping 5 ms a frame.</summary>
		public static void Run(TextReader input, TextWriter output)
		{
			Output = output;
			RealMillisecondsPerFrame = 5;
			string line;
			while ((line = input.ReadLine()) != null)
			{
				if (!Execute(line, output))
				{
					break;
				}
			}
		}

		#endregion
	}
}
