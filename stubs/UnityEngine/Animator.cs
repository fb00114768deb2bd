// Stand-in for Unity's Animator and RuntimeAnimatorController (UnityEngine): no poses; each trigger plays a clip of
// timed animation events, called by name on the animator's GameObject as the frames pass (scaled time).
// Stub-only, for the player: controller.AddEvent(trigger, time, method, stringArg = null, intArg = 0, floatArg = 0f)
// adds to the clip a trigger plays; the receiving method takes no argument or one string, int or float.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		internal sealed class ClipEvent
		{
			internal float time;
			internal string method, stringArg;
			internal int intArg;
			internal float floatArg;
		}

		internal readonly Dictionary<string, List<ClipEvent>> clips = new Dictionary<string, List<ClipEvent>>();

		public void AddEvent(string trigger, float time, string method, string stringArg = null, int intArg = 0, float floatArg = 0f)
		{
			if (!clips.TryGetValue(trigger, out var list))
				clips[trigger] = list = new List<ClipEvent>();
			list.Add(new ClipEvent { time = time, method = method, stringArg = stringArg, intArg = intArg, floatArg = floatArg });
			list.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public sealed class Animator : Behaviour
	{
		internal static readonly List<Animator> active = new List<Animator>();
		RuntimeAnimatorController controller;
		List<RuntimeAnimatorController.ClipEvent> playing;
		[System.NonSerialized] int next;
		[System.NonSerialized] float elapsed;

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return controller; }
			set
			{
				controller = value;
				playing = null;
			}
		}

		public void SetTrigger(string name)
		{
			if (controller == null || !controller.clips.TryGetValue(name, out var clip))
				return;
			playing = clip;
			next = 0;
			elapsed = 0f;
			if (!active.Contains(this))
				active.Add(this);
		}

		internal static void TickAll()
		{
			foreach (var a in active.ToArray())
			{
				if (a.destroyed || a.playing == null)
				{
					Engine.RemoveRef(active, a);
					continue;
				}
				if (a.isActiveAndEnabled)
					a.Tick();
			}
		}

		void Tick()
		{
			elapsed += Time.deltaTime;
			var clip = playing;
			while (playing == clip && next < clip.Count && clip[next].time <= elapsed && !destroyed)
				Fire(clip[next++]);
			if (playing == clip && next >= clip.Count)
				playing = null;
		}

		void Fire(RuntimeAnimatorController.ClipEvent e)
		{
			bool received = false;
			foreach (var b in gameObject.GetComponents<MonoBehaviour>())
			{
				var m = b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(x => x.Name == e.method && x.GetParameters().Length <= 1);
				if (m == null)
					continue;
				received = true;
				var ps = m.GetParameters();
				object arg = ps.Length == 0 ? null
					: ps[0].ParameterType == typeof(int) ? e.intArg
					: ps[0].ParameterType == typeof(float) ? (object)e.floatArg
					: e.stringArg;
				try
				{
					m.Invoke(b, ps.Length == 0 ? null : new[] { arg });
				}
				catch (TargetInvocationException ex)
				{
					Debug.LogException(ex.InnerException ?? ex);
				}
			}
			if (!received)
				Debug.LogError("'" + name + "' AnimationEvent '" + e.method + "' has no receiver! Are you missing a component?");
		}
	}
}
