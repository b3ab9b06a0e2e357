// Stand-in for the Unity engine (UnityEngine): the host's frame loop (EngineHost), used by the start program and tests.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameTime = 1f / 60f;
		public static bool KeepPace;
		public static List<string> OpenedUrls = new List<string>();
		internal static bool inStep;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double paceAt = -1;

		public static IEnumerable<GameObject> AllGameObjects { get { return GameObject.objects.Where(g => g.InScene).ToArray(); } }

		public static void Step()
		{
			if (!KeepPace) paceAt = -1;
			else if (paceAt < 0) paceAt = clock.Elapsed.TotalSeconds;
			inStep = true;
			try
			{
				Input.BeginFrame();
				Each(0);
				Each(1);
				Scheduler.Tick();
				Each(2);
				// FixedUpdate runs exactly once per step, after LateUpdate, whereas Unity runs it
				// on its own fixed timestep before Update, zero or more times per frame.
				Each(3);
				Each(4);
				Scheduler.EndOfFrame();
				Core.DestroyDue();
				Time.t += Time.deltaTime;
				Time.rt += FrameTime;
				Time.frameCount++;
				Input.EndFrame();
			}
			finally { inStep = false; }
			if (!KeepPace) return;
			paceAt += FrameTime;
			double ahead = paceAt - clock.Elapsed.TotalSeconds;
			if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
			else if (ahead < -0.25) paceAt = -1;
		}

		// Start once for each enabled behaviour on an active object, the other messages only after it.
		static void Each(int index)
		{
			List<Component> on = new List<Component>();
			foreach (GameObject g in GameObject.objects)
				foreach (Component c in g.comps)
					if (c.isOn && (index == 0 ? !c.started : c.started && Core.FrameMethod(c, index) != null)) on.Add(c);
			foreach (Component c in on)
			{
				if (!c.isOn) continue;
				if (index == 0) { if (c.started) continue; c.started = true; }
				MethodInfo m = Core.FrameMethod(c, index);
				if (m != null) Core.Run(c, m, null);
			}
		}

		public static void Run(float seconds)
		{
			for (double t = 0; t < seconds - 1e-6; t += FrameTime) Step();
		}

		public static void Reset()
		{
			foreach (GameObject g in GameObject.objects.ToArray())
				if (g.transform.parentT is null) Core.DestroyNow(g);
			foreach (GameObject g in GameObject.objects) g.destroyed = true;
			GameObject.objects.Clear();
			Core.doomed.Clear();
			Scheduler.Clear();
			Time.t = Time.rt = 0;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			Resources.Clear();
			TouchScreenKeyboard.Last = null;
			OpenedUrls.Clear();
			paceAt = -1;
		}

		public static void ApplicationPause(bool paused)
		{
			foreach (GameObject g in GameObject.objects.ToArray())
				if (g.activeInHierarchy) g.SendMessage("OnApplicationPause", paused, SendMessageOptions.DontRequireReceiver);
		}
	}
}
