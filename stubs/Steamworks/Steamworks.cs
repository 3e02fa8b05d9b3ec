// Stand-in for the Steamworks.NET API (sign-in, stats and achievements in memory for the run, callbacks on the next pump).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultNoConnection = 3,
		k_EResultInvalidPassword = 5,
		k_EResultLoggedInElsewhere = 6,
		k_EResultInvalidParam = 8,
		k_EResultFileNotFound = 9,
		k_EResultBusy = 10,
		k_EResultInvalidState = 11,
		k_EResultAccessDenied = 15,
		k_EResultTimeout = 16,
	}

	[Serializable]
	public struct AppId_t : IEquatable<AppId_t>
	{
		public uint m_AppId;

		public AppId_t(uint value) { m_AppId = value; }

		public static explicit operator AppId_t(uint value) { return new AppId_t(value); }
		public static explicit operator uint(AppId_t that) { return that.m_AppId; }
		public static bool operator ==(AppId_t a, AppId_t b) { return a.m_AppId == b.m_AppId; }
		public static bool operator !=(AppId_t a, AppId_t b) { return a.m_AppId != b.m_AppId; }
		public bool Equals(AppId_t other) { return m_AppId == other.m_AppId; }
		public override bool Equals(object other) { return other is AppId_t && Equals((AppId_t)other); }
		public override int GetHashCode() { return m_AppId.GetHashCode(); }
		public override string ToString() { return m_AppId.ToString(); }
	}

	[Serializable]
	public struct CSteamID : IEquatable<CSteamID>
	{
		public ulong m_SteamID;

		public CSteamID(ulong id) { m_SteamID = id; }

		public static explicit operator ulong(CSteamID that) { return that.m_SteamID; }
		public static bool operator ==(CSteamID a, CSteamID b) { return a.m_SteamID == b.m_SteamID; }
		public static bool operator !=(CSteamID a, CSteamID b) { return a.m_SteamID != b.m_SteamID; }
		public bool Equals(CSteamID other) { return m_SteamID == other.m_SteamID; }
		public override bool Equals(object other) { return other is CSteamID && Equals((CSteamID)other); }
		public override int GetHashCode() { return m_SteamID.GetHashCode(); }
		public override string ToString() { return m_SteamID.ToString(); }
	}

	/// <summary>A game id: for a plain app, the app id itself.</summary>
	[Serializable]
	public struct CGameID : IEquatable<CGameID>
	{
		public ulong m_GameID;

		public CGameID(ulong gameId) { m_GameID = gameId; }
		public CGameID(AppId_t appId) { m_GameID = appId.m_AppId & 0xFFFFFFu; }

		public AppId_t AppID() { return new AppId_t((uint)(m_GameID & 0xFFFFFFu)); }
		public bool IsValid() { return m_GameID != 0; }

		public static explicit operator ulong(CGameID that) { return that.m_GameID; }
		public static explicit operator CGameID(ulong value) { return new CGameID(value); }
		public static bool operator ==(CGameID a, CGameID b) { return a.m_GameID == b.m_GameID; }
		public static bool operator !=(CGameID a, CGameID b) { return a.m_GameID != b.m_GameID; }
		public bool Equals(CGameID other) { return m_GameID == other.m_GameID; }
		public override bool Equals(object other) { return other is CGameID && Equals((CGameID)other); }
		public override int GetHashCode() { return m_GameID.GetHashCode(); }
		public override string ToString() { return m_GameID.ToString(); }
	}

	/// <summary>The reply to SteamUserStats.RequestCurrentStats.</summary>
	public struct UserStatsReceived_t
	{
		public ulong m_nGameID;
		public EResult m_eResult;
		public CSteamID m_steamIDUser;
	}

	/// <summary>A registration for one kind of callback; its handler runs on each pump that carries one.</summary>
	public sealed class Callback<T> : SteamService.IDispatch where T : struct
	{
		public delegate void DispatchDelegate(T param);

		readonly DispatchDelegate func;

		Callback(DispatchDelegate func) { this.func = func; }

		public static Callback<T> Create(DispatchDelegate func)
		{
			if (func == null) throw new ArgumentNullException("func");
			Callback<T> callback = new Callback<T>(func);
			SteamService.Register(typeof(T), callback);
			return callback;
		}

		public void Unregister() { SteamService.Unregister(typeof(T), this); }

		void SteamService.IDispatch.Dispatch(object param) { func((T)param); }
	}

	public static class SteamAPI
	{
		/// <summary>Signs in to the stand-in service, which is always available.</summary>
		public static bool Init()
		{
			// Always true here, unlike the real SteamAPI.Init, which returns false when the Steam
			// client is not running or the app cannot be identified.
			SteamService.running = true;
			return true;
		}

		public static void Shutdown() { SteamService.running = false; }

		public static bool IsSteamRunning() { return SteamService.running; }

		/// <summary>Delivers the callbacks queued since the last pump to their registered handlers.</summary>
		public static void RunCallbacks() { SteamService.Pump(); }
	}

	public static class SteamFriends
	{
		/// <summary>
		/// A fixed name in this stub, where the real call gives the signed-in user's persona name;
		/// the app id and user id below are fixed likewise.
		/// </summary>
		public static string GetPersonaName() { return SteamService.PersonaName; }
	}

	public static class SteamUtils
	{
		public static AppId_t GetAppID() { return new AppId_t(SteamService.AppId); }
	}

	public static class SteamUser
	{
		public static CSteamID GetSteamID() { return new CSteamID(SteamService.UserId); }
	}

	/// <summary>Stats and achievements for the run. Stand-in only: Stats, Achievements and StoreStatsCalls let a test preset and read the service's side.</summary>
	public static class SteamUserStats
	{
		public static Dictionary<string, int> Stats { get { return SteamService.stats; } }
		public static Dictionary<string, bool> Achievements { get { return SteamService.achievements; } }
		public static int StoreStatsCalls { get { return SteamService.storeCalls; } }

		/// <summary>Queues a UserStatsReceived_t (own game, OK) for the next pump.</summary>
		public static bool RequestCurrentStats()
		{
			SteamService.Queue(new UserStatsReceived_t {
				m_nGameID = (ulong)new CGameID(SteamUtils.GetAppID()),
				m_eResult = EResult.k_EResultOK,
				m_steamIDUser = SteamUser.GetSteamID()
			});
			return true;
		}

		public static bool GetStat(string pchName, out int pData)
		{
			if (pchName == null) { pData = 0; return false; }
			// Returns true with 0 for a stat never set, and GetAchievement does the same with
			// false; the real calls return false for names the app does not define or before the
			// current stats arrive.
			SteamService.stats.TryGetValue(pchName, out pData);
			return true;
		}

		public static bool SetStat(string pchName, int nData)
		{
			if (pchName == null) return false;
			// Any name is taken here, where the real call rejects stats the app does not define.
			SteamService.stats[pchName] = nData;
			return true;
		}

		public static bool GetAchievement(string pchName, out bool pbAchieved)
		{
			if (pchName == null) { pbAchieved = false; return false; }
			SteamService.achievements.TryGetValue(pchName, out pbAchieved);
			return true;
		}

		public static bool SetAchievement(string pchName)
		{
			if (pchName == null) return false;
			// Any name is accepted here and in ClearAchievement; the real calls fail for
			// achievements the app does not define.
			SteamService.achievements[pchName] = true;
			return true;
		}

		public static bool ClearAchievement(string pchName)
		{
			if (pchName == null) return false;
			SteamService.achievements[pchName] = false;
			return true;
		}

		public static bool StoreStats()
		{
			// Only counts the call; the real StoreStats uploads the stats and later posts a
			// UserStatsStored_t callback, which this stub never queues.
			SteamService.storeCalls++;
			return true;
		}
	}

	/// <summary>The service's state for the run: registrations, the callback queue, stats and achievements.</summary>
	internal static class SteamService
	{
		internal const string PersonaName = "Player";
		internal const uint AppId = 100000;
		internal const ulong UserId = 76561197960265729UL;

		internal static bool running;
		internal static int storeCalls;
		internal static readonly Dictionary<string, int> stats = new Dictionary<string, int>();
		internal static readonly Dictionary<string, bool> achievements = new Dictionary<string, bool>();
		internal interface IDispatch { void Dispatch(object param); }

		static readonly Dictionary<Type, List<IDispatch>> registrations = new Dictionary<Type, List<IDispatch>>();
		static readonly List<object> queue = new List<object>();

		static SteamService()
		{
			EngineHost.ResetPhase += Reset;
		}

		internal static void Register(Type type, IDispatch callback)
		{
			List<IDispatch> list;
			if (!registrations.TryGetValue(type, out list)) registrations[type] = list = new List<IDispatch>();
			list.Add(callback);
		}

		internal static void Unregister(Type type, IDispatch callback)
		{
			List<IDispatch> list;
			if (registrations.TryGetValue(type, out list)) list.Remove(callback);
		}

		internal static void Queue(object param) { queue.Add(param); }

		internal static void Pump()
		{
			if (queue.Count == 0) return;
			object[] pending = queue.ToArray();
			queue.Clear();
			foreach (object param in pending)
			{
				List<IDispatch> list;
				if (!registrations.TryGetValue(param.GetType(), out list)) continue;
				foreach (IDispatch callback in list.ToArray()) callback.Dispatch(param);
			}
		}

		static void Reset()
		{
			running = false;
			storeCalls = 0;
			stats.Clear();
			achievements.Clear();
			registrations.Clear();
			queue.Clear();
		}
	}
}
