// Stand-in for the engine's player loop and coroutine scheduler (UnityEngine), not the real engine.
// Engine.Frame() is the control surface Player drives: one 1/60 s frame of simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal int stepFrame;
		internal float waitUntil;
		internal Coroutine waitFor;
	}

	public static class Engine
	{
		public static Action<string> Output = Console.WriteLine;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;

		public static void Frame()
		{
			frame++;
			Time.Advance();
			Input.NextFrame();
			foreach (var mb in behaviours.ToList())
				if (Live(mb) && mb.awoken && !mb.started) { mb.started = true; if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e); }
			foreach (var mb in behaviours.ToList())
				if (Live(mb) && mb.started) Call(mb, "Update");
			StopInactiveCoroutines();
			foreach (var c in coroutines.ToList())
			{
				if (c.done || c.stepFrame >= frame) continue;
				if (c.waitFor != null ? !c.waitFor.done : Time.time < c.waitUntil) continue;
				Step(c);
			}
			coroutines.RemoveAll(c => c.done);
			// Physics moves once per frame here, after Update and the coroutines; Unity runs its
			// physics steps before Update.
			Physics.Step(Time.deltaTime);
			foreach (var mb in behaviours.ToList())
				if (Live(mb) && mb.started) Call(mb, "LateUpdate");
		}

		internal static void Awake(MonoBehaviour mb) { mb.awoken = true; Call(mb, "Awake"); }

		static bool Live(MonoBehaviour mb) => mb.enabled && mb.gameObject.activeInHierarchy;

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			c.stepFrame = frame;
			c.waitFor = null;
			c.waitUntil = 0f;
			if (!more || c.done)
			{
				c.done = true;
				foreach (var w in coroutines.Where(w => w.waitFor == c && !w.done).ToList()) Step(w);
				return;
			}
			// Any other yielded value, null included, just waits one frame; Unity gives special
			// waits to further yield instructions such as WaitForEndOfFrame.
			switch (c.routine.Current)
			{
				case WaitForSeconds w: c.waitUntil = Time.time + w.seconds; break;
				case Coroutine inner: c.waitFor = inner; break;
				case IEnumerator nested: c.waitFor = Start(c.owner, nested, null); break;
			}
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (var c in coroutines) if (!c.owner.gameObject.activeInHierarchy) c.done = true;
		}

		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			var key = (type, name, arg == null);
			if (!methods.TryGetValue(key, out MethodInfo m)) methods[key] = m = Lookup(type, name, arg);
			return m;
		}
		static MethodInfo Lookup(Type type, string name, object arg)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1).ToList();
				MethodInfo best = ms.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms.FirstOrDefault();
				if (best != null) return best;
			}
			return null;
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				var ps = m.GetParameters();
				return m.Invoke(mb, ps.Length == 0 ? null : new[] { arg is IConvertible && arg.GetType() != ps[0].ParameterType && ps[0].ParameterType.IsPrimitive ? Convert.ChangeType(arg, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) : arg });
			}
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}

		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, null);
			return m == null || m.GetParameters().Length != 0 ? null : Invoke(mb, m, null);
		}

		/// <summary>
		/// This prints at most three stack lines and drops frames of System, reflection stubs and
		/// this scheduler, where Unity logs the full trace.
		/// </summary>
		internal static void Report(Exception e)
		{
			Output("Exception: " + e.GetType().Name + ": " + e.Message);
			foreach (string line in (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.") && !l.Contains("InvokeStub_") && !l.Contains("UnityEngine.Engine.")).Take(3))
				Output(line.TrimEnd());
		}
	}
}
