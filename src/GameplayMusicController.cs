/*
 * Steps a gameplay playlist forward as the round timer runs down, and keeps the final song for the
 * last 30 seconds. With useCrossfade, Update recomputes the song index every frame. Without it,
 * the index is recomputed only when a song ends. PlayMusic must run first, because it sets
 * isPlaying and reads the playlist length that every index calculation uses.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

[RequireComponent(typeof(PlaylistController))]
public class GameplayMusicController : MonoBehaviour
{
    private PlaylistController controller;
    public bool useCrossfade;
    public string StingerName;
    public float StingerTime;

    private int songIndex;
    private int totalSongs;
    /// <summary>
    /// False until PlayMusic and again after StopMusic. While it is false, Update and
    /// ChooseNextSong do nothing.
    /// </summary>
    private bool isPlaying;
    private int playlistLength;

    public float MaxVolume;
    private float volumeLevel;
    PlaySoundResult stingerResult;

    void Awake()
    {
        isPlaying = false;
        controller = GetComponent<PlaylistController>();
        SetVolume(SceneManager.Instance.KTInputManager.PlayerSettings.MusicVolume / 100f, true);

        if (!useCrossfade)
        {
            // Needed only without crossfade. In crossfade mode, Update picks songs itself.
            controller.SongEnded += ChooseNextSong;
        }
    }

    void ChooseNextSong(string songName)
    {
        if (isPlaying)
        {
            // Once the final song is playing, it stays until the round ends.
            if (songIndex == playlistLength - 1) return;
            float timeRemaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
            float totalTime = SceneManager.Instance.GameplayState.GetTotalRoundTime();

            // This uses playlistLength minus 1 as the multiplier. With 4 songs and half the time
            // left, 4 − 0.5 × 3 = 2.5, truncated to 2. At full time the index is 1. The clamp to
            // 0..2 keeps the final song out.
            int nextIndex = (int)(playlistLength - (timeRemaining / totalTime) * (playlistLength - 1));
            nextIndex = Mathf.Clamp(nextIndex, 0, playlistLength - 2);
            songIndex = nextIndex;

            controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex]);
        }
    }

    void Update()
    {
        if (isPlaying && StingerName != null && StingerName != string.Empty &&
            SceneManager.Instance.GameplayState.GetTimeRemaining() < 30f + SceneManager.Instance.GameplayState.AdjustTime(StingerTime))
        {
            stingerResult = MasterAudio.PlaySound3DAtTransform(StingerName, transform, 1f);
            // Clearing the name makes the stinger play only once.
            StingerName = null;
        }
        if (isPlaying && SceneManager.Instance.GameplayState.GetTimeRemaining() < 30f)
        {
            // The index check makes the final song start once instead of restarting every frame.
            if (songIndex != playlistLength - 1)
            {
                songIndex = playlistLength - 1;
                controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex]);
            }
        }
        else if(useCrossfade && isPlaying)
        {
            float timeRemaining = SceneManager.Instance.GameplayState.GetTimeRemaining();
            float totalTime = SceneManager.Instance.GameplayState.GetTotalRoundTime();

            // With 4 songs and 50% of the time left: 4 − 0.5 × 4 = 2. At full time this gives 0,
            // and the clamp to 0..2 keeps the final song out until 30 seconds remain.
            int nextIndex = (int)(playlistLength - (timeRemaining / totalTime) * playlistLength);
            nextIndex = Mathf.Clamp(nextIndex, 0, playlistLength - 2);

            // PlaySong runs only when the computed index changes, not every frame.
            if (songIndex != nextIndex)
	        {
                songIndex = nextIndex;
                controller.PlaySong(controller.CurrentPlaylist.MusicSettings[songIndex]);
	        }
        }
    }

    public void PlayMusic()
    {
        // Loads the start playlist when none is set, so PlayNextSong has something to play.
        if (!controller.HasPlaylist)
        {
            controller.ChangePlaylist(controller.startPlaylistName, true);
        }
        controller.PlayNextSong();
        playlistLength = controller.CurrentPlaylist.MusicSettings.Count;
        isPlaying = true;
    }

    public void StopMusic()
    {
        isPlaying = false;
        controller.StopPlaylist(false);
        // Stops the stinger's acting variation if a stinger was started.
        if(stingerResult != null && stingerResult.ActingVariation != null)
        {
            stingerResult.ActingVariation.Stop();
        }
    }

    public void FadeToVolume(float targetVolume, float fadeTime)
    {
        // The target is scaled by both the cap and the player's level. A target of 1 with
        // MaxVolume 0.5 and level 0.8 gives 0.4.
        controller.FadeToVolume(targetVolume * MaxVolume * volumeLevel, fadeTime);
    }

    public void SetVolume(float level, bool updateVolume)
    {
        // When updateVolume is false, the level is only stored and takes effect on the next
        // FadeToVolume.
        volumeLevel = level;

        if (updateVolume)
        {
            controller.PlaylistVolume = MaxVolume * volumeLevel;
        }
    }
}
