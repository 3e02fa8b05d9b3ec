// Stand-in for Master Audio's PlaylistController: music playlists whose songs last their length in game time, and volume fades; no sound is produced.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	/// <summary>A song of a playlist; it lasts length seconds (0: it never ends).</summary>
	[Serializable]
	public class MusicSetting
	{
		public string songName = "";
		public float length;
	}

	[Serializable]
	public class Playlist
	{
		public string playlistName = "";
		public List<MusicSetting> MusicSettings = new List<MusicSetting>();
	}

	/// <summary>
	/// Plays the songs of one of its playlists. When a song's time is over it raises SongEnded; if no
	/// handler started another song or stopped the playlist, the next song of the playlist plays (after
	/// the last, the first). Song time and fades advance in Update, so only while the controller is
	/// active and enabled.
	/// </summary>
	public class PlaylistController : MonoBehaviour
	{
		const float Epsilon = 1e-5f;

		public delegate void SongEndedEventHandler(string songName);

		/// <summary>Raised with the song's name when its time is over.</summary>
		public event SongEndedEventHandler SongEnded;

		/// <summary>The playlists this controller can play (filled by the scene code).</summary>
		public List<Playlist> Playlists = new List<Playlist>();

		/// <summary>The playlist loaded (not played) on Awake.</summary>
		public string startPlaylistName = "";

		[SerializeField] float playlistVolume = 1f;

		[NonSerialized] Playlist current;
		[NonSerialized] int songIndex = -1;
		[NonSerialized] MusicSetting song;
		[NonSerialized] float songTime;
		[NonSerialized] int changes;
		[NonSerialized] bool fading;
		[NonSerialized] float fadeFrom, fadeTo, fadeTime, fadeElapsed;
		[NonSerialized] Action fadeCallback;

		public Playlist CurrentPlaylist { get { return current; } }

		public bool HasPlaylist { get { return current != null; } }

		/// <summary>The song playing now, or null.</summary>
		public string CurrentSongName { get { return song == null ? null : song.songName; } }

		/// <summary>How long the current song has played, in seconds.</summary>
		public float CurrentSongTime { get { return song == null ? 0f : songTime; } }

		public float PlaylistVolume
		{
			get { return playlistVolume; }
			set { playlistVolume = value; }
		}

		void Awake()
		{
			if (!string.IsNullOrEmpty(startPlaylistName)) current = Find(startPlaylistName);
		}

		/// <summary>Loads the named playlist (stopping the song playing) and plays its first song if asked.</summary>
		public void ChangePlaylist(string playlistName, bool playFirstClip = true)
		{
			Playlist p = Find(playlistName);
			if (p == null)
			{
				Debug.LogError("No playlist named '" + playlistName + "' on PlaylistController '" + name + "'.");
				return;
			}
			changes++;
			current = p;
			songIndex = -1;
			song = null;
			if (playFirstClip && p.MusicSettings.Count > 0) PlayAt(0);
		}

		public void PlaySong(MusicSetting setting)
		{
			if (setting == null) return;
			int index = current == null ? -1 : current.MusicSettings.IndexOf(setting);
			if (index >= 0) songIndex = index;
			Begin(setting);
		}

		/// <summary>Plays the song after the current one (the first after the last, or when none played yet).</summary>
		public void PlayNextSong()
		{
			if (current == null || current.MusicSettings.Count == 0) return;
			PlayAt((songIndex + 1) % current.MusicSettings.Count);
		}

		public void StopPlaylist(bool onlyFadeOut = false)
		{
			changes++;
			song = null;
			songTime = 0f;
		}

		/// <summary>Fades PlaylistVolume to the target over fadeTime seconds of game time, then calls callback.</summary>
		public void FadeToVolume(float targetVolume, float fadeTime, Action callback = null)
		{
			if (fadeTime <= 0f)
			{
				fading = false;
				fadeCallback = null;
				playlistVolume = targetVolume;
				if (callback != null) callback();
				return;
			}
			fading = true;
			fadeFrom = playlistVolume;
			fadeTo = targetVolume;
			this.fadeTime = fadeTime;
			fadeElapsed = 0f;
			fadeCallback = callback;
		}

		void PlayAt(int index)
		{
			songIndex = index;
			Begin(current.MusicSettings[index]);
		}

		void Begin(MusicSetting setting)
		{
			changes++;
			song = setting;
			songTime = 0f;
		}

		Playlist Find(string playlistName)
		{
			foreach (Playlist p in Playlists)
				if (p != null && p.playlistName == playlistName) return p;
			return null;
		}

		void Update()
		{
			float dt = Time.deltaTime;
			if (fading)
			{
				fadeElapsed += dt;
				if (fadeElapsed + Epsilon >= fadeTime)
				{
					fading = false;
					playlistVolume = fadeTo;
					Action callback = fadeCallback;
					fadeCallback = null;
					if (callback != null) callback();
				}
				else
					playlistVolume = fadeFrom + (fadeTo - fadeFrom) * (fadeElapsed / fadeTime);
			}

			if (song != null && song.length > 0f)
			{
				songTime += dt;
				if (songTime + Epsilon >= song.length) SongOver();
			}
		}

		void SongOver()
		{
			string ended = song.songName;
			int before = changes;
			song = null;
			songTime = 0f;
			if (SongEnded != null) SongEnded(ended);
			if (changes == before) PlayNextSong();
		}
	}
}
