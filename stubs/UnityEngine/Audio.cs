// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): no sound; Play prints `sound: NAME` (unless muted),
// isPlaying lasts the clip's length (unscaled time, divided by the pitch) unless looping, stopped or paused.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool mute;
		public bool loop;
		public float pitch = 1f;
		public bool playOnAwake = true;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float startTime;

		public bool isPlaying
		{
			get
			{
				if (!playing || paused)
					return false;
				if (loop || clip == null)
					return clip != null;
				float duration = clip.length / Math.Max(Math.Abs(pitch), 1e-6f);
				return Time.unscaledTime - startTime < duration;
			}
		}

		public void Play()
		{
			if (clip == null || !isActiveAndEnabled)
				return;
			playing = true;
			paused = false;
			startTime = Time.unscaledTime;
			if (!mute)
				Console.Out.WriteLine("sound: " + clip.name);
		}

		public void Stop()
		{
			playing = false;
			paused = false;
		}

		public void Pause()
		{
			if (playing)
				paused = true;
		}
	}
}
