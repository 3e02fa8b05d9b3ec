/*
 * Switches menu, setup and post-game music between named playlists, and scales every volume by the
 * player's music setting and by MaxVolume, which defaults to 0.25.
 */
using UnityEngine;

using DarkTonic.MasterAudio;

[RequireComponent(typeof(PlaylistController))]
public class MusicController : MonoBehaviour
{
    private PlaylistController playlistController;
    public bool ShouldFade;
    public float MaxVolume = 0.25f;
    private float volumeLevel;

    void Awake()
    {
        playlistController = GetComponent<PlaylistController>();
        // Forced on here, which overrides any inspector value. SetupState sets it on again before
        // leaving.
        ShouldFade = true;
        SetVolume(SceneManager.Instance.KTInputManager.PlayerSettings.MusicVolume / 100f, true);
    }

    public void PlayTitleMusic()
    {
        playlistController.ChangePlaylist("Title", true);
    }

    public void PlayIntroMusic()
    {
        playlistController.ChangePlaylist("Intro", true);
        playlistController.PlaySong(playlistController.CurrentPlaylist.MusicSettings[0]);
    }

    public void PlaySetupMusic()
    {
        // Keeps Intro if it is already loaded, then plays its second song, so the Intro playlist
        // needs at least two songs.
        if (!playlistController.HasPlaylist || playlistController.CurrentPlaylist.playlistName != "Intro")
        {
            playlistController.ChangePlaylist("Intro", true);
        }

        playlistController.PlaySong(playlistController.CurrentPlaylist.MusicSettings[1]);
    }

    public void PlayPostGameWinMusic()
    {
        playlistController.ChangePlaylist("PostGameWin", true);
    }

    public void PlayPostGameLoseMusic()
    {
        playlistController.ChangePlaylist("PostGameLose", true);
    }

    public void FadeToVolume(float targetVolume, float fadeTime)
    {
        // With ShouldFade off, fade requests are ignored and the volume stays where it is.
        if (ShouldFade)
        {
            playlistController.FadeToVolume(targetVolume * MaxVolume * volumeLevel, fadeTime);
        }
    }

    public void StopPlaylist()
    {
        playlistController.StopPlaylist(false);
    }

    public void SetVolume(float level, bool updateVolume)
    {
        volumeLevel = level;

        if (updateVolume)
        {
            // At player volume 100 the playlist gets MaxVolume, 0.25 by default. At 50 it gets
            // 0.125.
            playlistController.PlaylistVolume = MaxVolume * volumeLevel;
        }
    }
}
