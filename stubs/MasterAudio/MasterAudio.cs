// Stand-in for the Master Audio library (namespace DarkTonic.MasterAudio): sound groups and buses that record what plays; no sound is produced.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DarkTonic.MasterAudio
{
	/// <summary>The sound library: plays sound groups by name. Each play is recorded (PlayedSounds, SoundLog).</summary>
	public static class MasterAudio
	{
		const int LogLimit = 10000;

		static readonly List<string> playedSounds = new List<string>();
		static readonly List<SoundGroupVariation> soundLog = new List<SoundGroupVariation>();
		static readonly List<string> mutedBuses = new List<string>();

		static MasterAudio()
		{
			MasterVolumeLevel = 1f;
			EngineHost.ResetPhase += Reset;
		}

		/// <summary>The overall volume, 0..1.</summary>
		public static float MasterVolumeLevel { get; set; }

		/// <summary>The names of the sound groups played, oldest first (the last 10000).</summary>
		public static IList<string> PlayedSounds { get { return playedSounds.AsReadOnly(); } }

		/// <summary>The plays themselves, oldest first: group name, start time, whether still playing.</summary>
		public static IList<SoundGroupVariation> SoundLog { get { return soundLog.AsReadOnly(); } }

		/// <summary>The buses muted now.</summary>
		public static IList<string> MutedBuses { get { return mutedBuses.AsReadOnly(); } }

		public static PlaySoundResult PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null, bool isChaining = false, bool isSingleSubscribedPlay = false)
		{
			return Play(sType, volumePercentage, delaySoundTime);
		}

		public static void PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			Play(sType, volumePercentage, delaySoundTime);
		}

		public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			return Play(sType, volumePercentage, delaySoundTime);
		}

		public static void PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			Play(sType, volumePercentage, delaySoundTime);
		}

		public static void PlaySound3DFollowTransformAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			Play(sType, volumePercentage, delaySoundTime);
		}

		public static void PlaySound3DAndForget(string sType, Transform sourceTrans, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
		{
			Play(sType, volumePercentage, delaySoundTime);
		}

		/// <summary>Stops every play of the group that is still going.</summary>
		public static void StopAllOfSound(string sType)
		{
			foreach (SoundGroupVariation v in soundLog)
				if (v.SoundGroupName == sType) v.Stop();
		}

		public static void MuteBus(string busName)
		{
			if (!mutedBuses.Contains(busName)) mutedBuses.Add(busName);
		}

		public static void UnmuteBus(string busName) { mutedBuses.Remove(busName); }

		public static void UnmuteEverything() { mutedBuses.Clear(); }

		static PlaySoundResult Play(string sType, float volume, float delay)
		{
			SoundGroupVariation v = new SoundGroupVariation(sType, Time.time + Math.Max(0f, delay), volume);
			playedSounds.Add(sType);
			soundLog.Add(v);
			if (soundLog.Count > LogLimit)
			{
				// The oldest play leaves the log and the engine's list of live objects.
				Object.live.Remove(soundLog[0]);
				soundLog.RemoveAt(0);
				playedSounds.RemoveAt(0);
			}
			return new PlaySoundResult { ActingVariation = v, SoundPlayed = true };
		}

		static void Reset()
		{
			playedSounds.Clear();
			soundLog.Clear();
			mutedBuses.Clear();
			MasterVolumeLevel = 1f;
		}
	}

	/// <summary>What a play call returns: the variation that plays.</summary>
	public class PlaySoundResult
	{
		public bool SoundPlayed;
		public SoundGroupVariation ActingVariation;
	}

	/// <summary>One play of a sound group; it plays until Stop.</summary>
	public class SoundGroupVariation : Object
	{
		internal SoundGroupVariation(string soundGroupName, float startTime, float volume)
		{
			name = soundGroupName;
			SoundGroupName = soundGroupName;
			StartTime = startTime;
			Volume = volume;
			IsPlaying = true;
		}

		public string SoundGroupName { get; private set; }
		public float StartTime { get; private set; }
		public float Volume { get; private set; }
		public bool IsPlaying { get; private set; }

		public void Stop() { IsPlaying = false; }
	}
}
