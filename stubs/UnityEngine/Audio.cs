// Stand-in for the engine's audio types: clips and sources keep what plays and when, on the simulated audio clock; no sound is made.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		[NonSerialized] int sampleCount;
		[NonSerialized] int sampleRate = 44100;

		AudioClip() { }

		/// <summary>A clip of the given number of samples per channel at the given rate.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			if (frequency <= 0) throw new ArgumentException("Frequency must be positive.");
			return new AudioClip { name = name, sampleCount = lengthSamples, sampleRate = frequency };
		}

		public float length { get { return sampleCount / (float)sampleRate; } }
		public int frequency { get { return sampleRate; } }
	}

	/// <summary>
	/// A source plays its clip from a start on the audio clock (AudioSettings.dspTime, which advances
	/// with game time): isPlaying and time follow that clock; a clip that is not looped ends after its length.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float dopplerLevel { get; set; } = 1f;

		[NonSerialized] bool playing;
		[NonSerialized] double startDsp;
		[NonSerialized] AudioClip playingClip;

		float Pitch { get { return Math.Abs(pitch) < 1e-6f ? 1f : Math.Abs(pitch); } }

		/// <summary>Seconds into the clip, or 0 before its start.</summary>
		float Elapsed { get { return Math.Max(0f, (float)((AudioSettings.dspTime - startDsp) * Pitch)); } }

		public bool isPlaying
		{
			get
			{
				if (!playing) return false;
				if (playingClip == null) return false;
				if (!loop && Elapsed >= playingClip.length)
				{
					playing = false;
					return false;
				}
				return true;
			}
		}

		/// <summary>The play position in the clip, in seconds.</summary>
		public float time
		{
			get
			{
				if (!isPlaying) return 0f;
				float len = playingClip.length;
				float e = Elapsed;
				return loop && len > 0f ? e % len : e;
			}
			set
			{
				if (playing) startDsp = AudioSettings.dspTime - value / Pitch;
			}
		}

		public void Play() { PlayScheduled(AudioSettings.dspTime); }

		/// <summary>Plays from the given time on the audio clock.</summary>
		public void PlayScheduled(double time)
		{
			playing = clip != null;
			playingClip = clip;
			startDsp = time;
		}

		public void Stop() { playing = false; }

		/// <summary>Plays a clip over whatever the source plays: nothing follows it here.</summary>
		public void PlayOneShot(AudioClip clip) { }

		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public sealed class AudioListener : Behaviour
	{
		/// <summary>The master volume.</summary>
		public static float volume { get; set; } = 1f;
	}
}
