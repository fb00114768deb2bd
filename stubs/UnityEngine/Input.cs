// Stand-in for Unity's Input (UnityEngine): keys typed by the player through Input.QueueKey; no touches.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Return = 13,
		Escape = 27,
		Space = 32
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>();
		static HashSet<KeyCode> down = new HashSet<KeyCode>();
		static HashSet<KeyCode> up = new HashSet<KeyCode>();

		// Stub-only: the key is down this coming frame and up the frame after.
		public static void QueueKey(KeyCode key)
		{
			queued.Add(key);
		}

		internal static void BeginFrame()
		{
			up = down;
			down = new HashSet<KeyCode>(queued);
			queued.Clear();
		}

		internal static void ResetState()
		{
			queued.Clear();
			down = new HashSet<KeyCode>();
			up = new HashSet<KeyCode>();
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return up.Contains(key);
		}

		public static int touchCount
		{
			get { return 0; }
		}
	}
}
