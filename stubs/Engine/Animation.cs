// Stand-in for the Unity engine (UnityEngine): legacy animation with blank clips, audio sources (silent) and particle systems.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationState
	{
		public string name;
		public float speed = 1f;
		public float time;
		public float length;
		public float normalizedTime { get { return length > 0 ? time / length : 0; } set { time = value * length; } }
	}

	// A MonoBehaviour so the frame loop ticks it; clips are blank, 1 s long unless the host adds them with a length.
	public class Animation : MonoBehaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		AnimationState current;

		public void AddClip(string name, float length)
		{
			this[name].length = length;
		}

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, length = 1f };
				return s;
			}
		}

		public bool isPlaying { get { return current != null && current.time < current.length; } }

		// The clip now playing, or null; for the host's printout.
		public string playingClip { get { return isPlaying ? current.name : null; } }

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s != current || !isPlaying) s.time = 0;
			current = s;
			return true;
		}

		void Update()
		{
			if (isPlaying) current.time += Time.deltaTime * current.speed;
		}

		protected internal override void OnCloned(Dictionary<Object, Object> map)
		{
			Dictionary<string, AnimationState> copy = new Dictionary<string, AnimationState>();
			foreach (AnimationState s in states.Values)
				copy[s.name] = new AnimationState { name = s.name, speed = s.speed, time = s.time, length = s.length };
			current = current != null ? copy[current.name] : null;
			states = copy;
		}
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	// Silent: a clip plays for its length in unscaled time; the host reads what played last.
	public class AudioSource : Behaviour
	{
		public static string LastPlayed;
		public static int PlayCount;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float playedAt = float.NaN;

		public bool isPlaying
		{
			get { return clip != null && playedAt <= Time.realtimeSinceStartup && (loop || Time.realtimeSinceStartup - playedAt < clip.length); }
		}

		public void Play()
		{
			playedAt = Time.realtimeSinceStartup;
			PlayCount++;
			LastPlayed = clip != null ? clip.name : null;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
	}
}
