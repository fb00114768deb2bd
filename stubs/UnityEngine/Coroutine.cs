// Stand-in for Unity's coroutine types (UnityEngine): Coroutine, WaitForSeconds, WaitWhile, WaitUntil.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		float resumeTime;
		Coroutine waitFor;
		int lastFrame = -1;
		internal bool done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal void Stop()
		{
			done = true;
			Engine.coroutines.Remove(this);
		}

		// Runs the routine to its next yield, once a frame, unless it still waits.
		internal void Step()
		{
			if (done || lastFrame == Time.frameCount || resumeTime > Time.time || (waitFor != null && !waitFor.done))
				return;
			lastFrame = Time.frameCount;
			waitFor = null;
			while (stack.Count > 0)
			{
				var top = stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop();
					return;
				}
				if (done)
					return;
				if (!moved)
				{
					stack.Pop();
					continue;
				}
				var y = top.Current;
				if (y is WaitForSeconds w)
				{
					resumeTime = Time.time + w.seconds;
					return;
				}
				if (y is Coroutine c)
				{
					if (c.done)
						continue;
					waitFor = c;
					return;
				}
				if (y is IEnumerator nested)
				{
					stack.Push(nested);
					continue;
				}
				return;
			}
			Stop();
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public void Reset()
		{
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitWhile(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return predicate(); }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;

		public WaitUntil(Func<bool> predicate)
		{
			this.predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !predicate(); }
		}
	}
}
