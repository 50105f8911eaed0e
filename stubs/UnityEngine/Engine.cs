// Stand-in for the Unity engine's frame loop (no registry serves the engine). The Unity player runs
// it; here player/ and the tests call Engine.RunFrame: Start, Update, coroutines, LateUpdate, OnGUI.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>
		/// All coroutines share this one list, so a coroutine keeps running when its GameObject is
		/// made inactive, while Unity stops that GameObject's coroutines.
		/// </summary>
		private static List<Coroutine> coroutines = new List<Coroutine>();

		private static Stopwatch clock = Stopwatch.StartNew();

		// an empty scene, the clock at zero
		public static void Reset()
		{
			GameObject.scene.Clear();
			Engine.coroutines.Clear();
			Engine.clock.Restart();
			Time.time = 0f;
			Time.frameCount = 0;
			GUI.drawn.Clear();
			GUI.press = null;
		}

		public static void RunFrame()
		{
			Time.frameCount++;
			Time.time = (float)Engine.clock.Elapsed.TotalSeconds;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.scene.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (go.active && c is MonoBehaviour)
					{
						behaviours.Add((MonoBehaviour)c);
					}
				}
			}
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.enabled && !b.started)
				{
					b.started = true;
					IEnumerator routine = Engine.Send(b, "Start") as IEnumerator;
					if (routine != null)
					{
						b.StartCoroutine(routine);
					}
				}
			}
			Engine.SendAll(behaviours, "Update");
			foreach (Coroutine c in Engine.coroutines.ToArray())
			{
				if (c.Ready())
				{
					c.Step();
				}
			}
			Engine.coroutines.RemoveAll(c => c.done);
			Engine.SendAll(behaviours, "LateUpdate");
			GUI.drawn.Clear();
			// OnGUI is sent once a frame here, while Unity sends it once for each GUI event, which
			// is at least a layout pass and a repaint pass.
			Engine.SendAll(behaviours, "OnGUI");
		}

		internal static Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			Engine.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static object Send(MonoBehaviour b, string message)
		{
			MethodInfo m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return m == null ? null : m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		private static void SendAll(List<MonoBehaviour> behaviours, string message)
		{
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.enabled)
				{
					Engine.Send(b, message);
				}
			}
		}
	}

	public class Coroutine
	{
		private IEnumerator routine;

		private object waitFor;

		private int frame;

		private float until;

		internal bool done;

		internal Coroutine(IEnumerator routine)
		{
			this.routine = routine;
		}

		internal void Step()
		{
			if (!this.routine.MoveNext())
			{
				this.done = true;
				return;
			}
			this.waitFor = this.routine.Current;
			this.frame = Time.frameCount;
			WaitForSeconds w = this.waitFor as WaitForSeconds;
			if (w != null)
			{
				this.until = Time.time + w.seconds;
			}
		}

		// null, 0 and anything else wait one frame; a WaitForSeconds, a Coroutine or a WWW wait until done
		internal bool Ready()
		{
			if (this.done || this.frame == Time.frameCount)
			{
				return false;
			}
			if (this.waitFor is WaitForSeconds)
			{
				return Time.time >= this.until;
			}
			if (this.waitFor is Coroutine)
			{
				return ((Coroutine)this.waitFor).done;
			}
			if (this.waitFor is WWW)
			{
				return ((WWW)this.waitFor).isDone;
			}
			return true;
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public static class Time
	{
		// seconds since the start, read at the start of each frame
		public static float time { get; internal set; }

		public static int frameCount { get; internal set; }
	}
}
